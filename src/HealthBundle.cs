using System;
using UnityEngine;


/// <summary>
/// Health for one unit. Reset must run before use, because current health starts at 0 until it
/// copies the starting value.
/// </summary>
[System.Serializable]
public class HealthBundle
{
    #region Public Delegates
    public delegate void HealthAction();
    #endregion

    #region Events
    public event HealthAction Died;
    public event HealthAction Damaged;
    public event HealthAction Immune;
    #endregion

    #region Serialized Private Fields

    [Tooltip("Health Value.")]
    [SerializeField]
    private uint m_StartingHealth;
    [SerializeField]
    [Tooltip("Prevents all damage, IsDead will never be true.")]
    private bool m_IsInvulnerable;

    #endregion

    #region Private Fields
    /// <summary>
    /// Unsigned, so damage is clamped through Die instead of subtracting below zero.
    /// </summary>
    private uint m_CurrentHealth;
    private bool m_IsDead;
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the starting health of this health instance.
    /// </summary>
    public uint StartingHealth
    {
        get { return m_StartingHealth; }
    }
    /// <summary>
    /// Gets the current health of this health instance.
    /// </summary>
    public uint Value
    {
        get { return m_CurrentHealth; }
    }
    /// <summary>
    /// Gets or sets a value indicating if all damage is prevented, meaning it is unkillable.
    /// </summary>
    public bool IsInvulnerable
    {
        get { return m_IsInvulnerable; }
        set { m_IsInvulnerable = value; }
    }
    /// <summary>
    /// Gets a value indicating if this health instance is currently dead.
    /// </summary>
    public bool IsDead
    {
        get { return m_IsDead; }
    }
    #endregion

    #region Serialized Private Fields

    #endregion

    #region Unity/MonoBehaviour Methods
    #endregion
    #region Public Methods
    /// <summary>
    /// Subtracts an amount of damage from this health instances health value, this will invoke the damage and die conditionally if damage is greater than this health instances health value while updating the health value.
    /// This is a safe way to deal damage.
    /// </summary>
    /// <param name="damage">The damage.</param>
    public bool TakeDamage(uint damage)
    {
        if (m_IsInvulnerable)
        {
            if (Immune != null)
            {
                Immune();
            }

            return false;
        }

        // Equal damage also kills: with health 50, a 50 hit goes to Die, so Damaged never fires on
        // the killing blow.
        if (m_CurrentHealth <= damage)
        {
            Die();
            return true;
        }

        // Safe from unsigned wrap, because damage is strictly less than current health here.
        m_CurrentHealth -= damage;

        if(Damaged != null)
        {
            Damaged();
        }

        return true;
    }

    /// <summary>
    /// Sets the health value to current health value to 0 and invokes the Died action.
    /// </summary>
    public bool Kill()
    {
        if (m_IsInvulnerable)
        {
            if (Immune != null)
            {
                Immune();
            }

            return false;
        }

        Die();
        return true;
    }

    /// <summary>
    /// Sets the is dead field to false, sets the current health to the starting health, cleanes up any lingering events.
    /// </summary>
    public void Reset()
    {
        m_IsDead = false;
        m_CurrentHealth = m_StartingHealth;
        // Event cleanup
        this.Died = null;
        this.Damaged = null;
        this.Immune = null;
    }
    #endregion

    #region Collision Methods
    #endregion

    #region Private Methods
    /// <summary>
    /// Sets the health value to current health value to 0 and invokes the Died action.
    /// </summary>
    private void Die()
    {
        // Health is zeroed even on repeat calls, but Died is raised only once per life.
        m_CurrentHealth = 0;

        if (m_IsDead)
        {
            return;
        }

        m_IsDead = true;

        if (Died != null)
        {
            Died();
        }
    }
    #endregion
}
