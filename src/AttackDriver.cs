using UnityEngine;
using System;

/// <summary>
/// Tick-based attack state machine: Checking, Attacking, then Cooldown once ConsumeAttack is
/// called.
/// </summary>
public class AttackDriver : MonoBehaviour
{
    #region Public Classes/Structs/Enums
    /// <summary>
    /// Attacking never leaves by itself; only ConsumeAttack or Reset move it on.
    /// </summary>
    public enum AttackState
    {
        Cooldown,
        Attacking,
        Checking
    }
    #endregion

    #region Public Fields
    public const string logPrefix = "Attack Driver: ";
    /// <summary>
    /// Also serves as the threshold in UpdateTicks, so changing it alters both the scaling and the
    /// limit.
    /// </summary>
    public const float tickDuration = 1f; // In seconds

    public uint attackCheckFrequency = 1;
    public uint attackCooldown = 3;
    public float attackRange = 3f;
    #endregion

    #region Private Fields

    private AttackState m_AttackState = AttackState.Checking;
    private Transform m_Transform;
    private Transform m_AttackTarget;
    private bool m_IsAttacking;

    private uint m_ElapsedTicks;
    private float m_ElapsedTime;

    #endregion

    #region Public Properties
    public bool isAttacking { get { return m_IsAttacking; } }
    #endregion

    #region Public Methods
    /// <summary>
    /// Both transforms must be set before UpdateState; a null target pauses the machine.
    /// </summary>
    public void Init(Transform transform, Transform attackTarget)
    {
        m_Transform = transform;
        m_AttackTarget = attackTarget;
    }

    /// <summary>
    /// Resets the attack state and the elapsed ticks/time.
    /// </summary>
    public void Reset()
    {
        m_ElapsedTime = 0f;
        m_ElapsedTicks = 0;
        m_IsAttacking = false;
        m_AttackState = AttackState.Checking;
    }

    /// <summary>
    /// Consumes an attack and moves onto the cooldown state.
    /// </summary>
    public void ConsumeAttack()
    {
        // Reset sets Checking first; the state is then overwritten, so the tick counters restart
        // for the cooldown.
        Reset();
        m_AttackState = AttackState.Cooldown;
    }

    /// <summary>
    /// Updates an incremental state machine, where the state is the cooldown on the attack duration.
    /// </summary>
    /// <param name="deltaTime">Time.deltaTime for calculating the next state.</param>
    public void UpdateState(float deltaTime)
    {
        if (m_AttackTarget == null)
        {
            return;
        }

        switch (m_AttackState)
        {
            case AttackState.Checking:
                UpdateTicks(deltaTime);

                // With attackCheckFrequency 1, range is checked about once per second; out of
                // range, the counters restart and checking goes on.
                if (m_ElapsedTicks >= attackCheckFrequency)
                {
                    Reset();
                    
                    // Check to see if the target is still within the attack range.
                    if (Vector3.Distance(m_Transform.position, m_AttackTarget.position) < attackRange)
                    {
                        m_IsAttacking = true;
                        m_AttackState = AttackState.Attacking;                        
                    }
                }
                break;
            case AttackState.Attacking:
                break;
            case AttackState.Cooldown:
                UpdateTicks(deltaTime);

                // With attackCooldown 3, Checking resumes after about three seconds.
                if (m_ElapsedTicks >= attackCooldown)
                {
                    Reset();
                    m_AttackState = AttackState.Checking;
                }
                break;
        }
    }

    /// <summary>
    /// At most one tick per call, so a single frame longer than a tick loses the remainder.
    /// </summary>
    private void UpdateTicks(float deltaTime)
    {
        m_ElapsedTime += deltaTime / tickDuration; // Navigates m_ElapsedTime towards 1 (tickDuration).

        if (m_ElapsedTime >= tickDuration)
        {           
            m_ElapsedTime = 0;

            try
            {
                m_ElapsedTicks = checked(m_ElapsedTicks + 1); // Prevents overflowing.
            } catch (OverflowException)
            {
                m_ElapsedTicks = uint.MaxValue;
            }
        }
    }
    #endregion

    #region Non Runtime Methods
    private void OnValidate()
    {
        // Cap to 1 to optimise performance.
        if(attackCheckFrequency < 1)
        {
            attackCheckFrequency = 1;
        }
    }
    #endregion

    #region Gizmo Methods
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }
    #endregion
}
