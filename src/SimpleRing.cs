/*
 * When an object on the Projectile layer that has an Arrow component collides with this ring, it
 * emits one particle if a system is assigned and raises a static scoring event.
 */
using UnityEngine;

public class SimpleRing : MonoBehaviour {
    [SerializeField]
    private ParticleSystem m_ParticleSystem;

    public delegate void ScoreAction();

    public static event ScoreAction OnScored;

    private void OnCollisionEnter(Collision collisionInfo) {
        if (collisionInfo.gameObject.layer == LayerMask.NameToLayer("Projectile")) {
            Arrow arrow = collisionInfo.gameObject.GetComponent<Arrow>();
            if (arrow != null) {
                if (m_ParticleSystem != null) {
                    m_ParticleSystem.Emit(1);
                }

                // The event is static, so every ring notifies the same subscribers; the null check
                // skips raising it when none exist.
                if (OnScored != null) {
                    OnScored();
                }
            }
        }
    }
}
