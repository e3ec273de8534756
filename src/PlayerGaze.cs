/*
 * Every frequency seconds, sphere-casts forward from this transform against the PlayerGaze layer
 * and sends OnPlayerGaze to the rigidbody of each hit. Hits without a rigidbody are skipped. The
 * loop runs as the Start coroutine for as long as the component lives.
 */
using System.Collections;
using UnityEngine;

public class PlayerGaze : MonoBehaviour
{
    public float maxDistance = 300f;
    public float frequency = 0.1f;
    public float radius = 0.5f;

    IEnumerator Start()
    {
        int mask = LayerMask.GetMask("PlayerGaze");

        while (true)
        {
            RaycastHit[] raycastHits = Physics.SphereCastAll(transform.position, radius, transform.forward, maxDistance, mask);

            if (raycastHits.Length > 0)
            {
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    Rigidbody rb = raycastHits[i].rigidbody;
                    if (rb != null)
                    {
                        // DontRequireReceiver lets hit objects without an OnPlayerGaze handler
                        // pass silently.
                        rb.SendMessage("OnPlayerGaze", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }

            yield return new WaitForSeconds(frequency);
        }
    }
}
