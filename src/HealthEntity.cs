/*
 * Tracks unsigned hit points, starting from Health, and raises events as damage arrives.
 * OnInvulnerable fires when the Invulnerable flag blocks damage. OnDamaged fires while health
 * stays above zero. OnKilled fires once, when health reaches zero. Damage goes through the
 * protected virtual TakeDamage.
 */
using UnityEngine;

[AddComponentMenu("Archery/Health Entity")]
public class HealthEntity : MonoBehaviour
{
    public delegate void SimpleAction();
    public event SimpleAction OnKilled;
    public event SimpleAction OnDamaged;
    public event SimpleAction OnInvulnerable;

    public bool Invulnerable;
    public uint Health = 100;

    [HideInInspector]
    public bool IsDead;

    protected uint m_CurrentHealth;

    protected virtual void Awake()
    {
        // Copied once at Awake, so later changes to Health do not affect current health.
        m_CurrentHealth = Health;
    }

    protected virtual void TakeDamage(uint amount)
    {
        if (Invulnerable)
        {
            if (OnInvulnerable != null)
                OnInvulnerable();
            return;
        }

        // Damage equal to or above current health kills, once; health is unsigned and is set to 0
        // rather than subtracted below it.
        if (m_CurrentHealth > amount)
        {
            // A zero amount leaves health unchanged but still raises OnDamaged.
            m_CurrentHealth -= amount;
            if (OnDamaged != null)
                OnDamaged();
        }
        else if (!IsDead)
        {
            m_CurrentHealth = 0;
            IsDead = true;
            if (OnKilled != null)
                OnKilled();
        }
    }
}
