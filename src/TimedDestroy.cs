/*
 * Destroys its GameObject m_DestroyTime seconds of scaled game time after Start.
 */
using UnityEngine;
using System.Collections;

public class TimedDestroy : MonoBehaviour
{
    [SerializeField] private float m_DestroyTime = 3f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds (m_DestroyTime);
        Destroy (this.gameObject);
    }
}
