/*
 * Invokes onPlayerTriggerEnter when a collider tagged "Player" enters this object's trigger;
 * colliders with other tags are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerCollisionTriggerEvents : MonoBehaviour
{
    public UnityEvent onPlayerTriggerEnter;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (onPlayerTriggerEnter != null)
            {
                onPlayerTriggerEnter.Invoke();
            }
        }
    }
}
