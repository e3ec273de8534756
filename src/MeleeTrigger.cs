/*
 * Gates an enemy's melee attack behind a range check and a recharge timer. After Init supplies the
 * animator, trigger hash and target, a caller drives the attack each frame with UpdateAttacking
 * and UpdateReacharge. UpdateAttacking fires the animator trigger when the target is within
 * attackRange and the player is alive, which clears m_CanAttack. UpdateReacharge sets m_CanAttack
 * again once rechargeTime seconds have passed. isAttacking reports whether the current state on
 * layer 0 carries the Attack tag.
 */
using UnityEngine;

public class MeleeTrigger : MonoBehaviour 
{
    #region Public Fields

    public float rechargeTime = 1.0f;
    public float attackRange = 1.86f;

    #endregion

    #region Private Fields
    private bool m_CanAttack = true;
    private float m_ElapsedTime = 0;

    private Animator m_Animator;
    private Transform m_Target;
    /// <summary>
    /// Nullable so that no trigger is sent until Init has supplied a hash.
    /// </summary>
    private int? m_AttackHash;
    private Transform m_Transform;
    private int m_AttackTagHash = Animator.StringToHash("Attack");

    #endregion

    #region Properties
    /// <summary>
    /// Caches the transform on first use. The range check and the gizmo both read it.
    /// </summary>
    public Transform myTransform
    {
        get
        {
            if (m_Transform == null)
            {
                m_Transform = transform;
            }

            return m_Transform;
        }
    }
    #endregion

    #region Public Methods
    public void Init(Animator _animator,  int _attackHash, Transform _target)
    {
        m_AttackHash = _attackHash;
        m_Animator = _animator;
        m_Target = _target;
        this.m_CanAttack = true;
    }

    public void Reset()
    {
        m_ElapsedTime = 0;
        m_CanAttack = true;
    }

    /// <summary>
    /// Updates the cooldown status of the attack, allowing an enemy to attack once it's cooldown has completed.
    /// </summary>
    public void UpdateReacharge()
    {
        if (!m_CanAttack)
        {
            // Progress is counted as a fraction of rechargeTime. For example, with rechargeTime
            // 1.0 at 60 frames per second, each frame adds about 0.0167, so the attack is
            // available again just after one second.
            m_ElapsedTime += Time.deltaTime / rechargeTime;

            if (m_ElapsedTime > 1.0f)
            {
                m_CanAttack = true;
                m_ElapsedTime = 0;
            }
        }
    }


    /// <summary>
    /// Updates the enemies ability to attack, and if possible triggers an attack on the animator controller.
    /// </summary>
    public void UpdateAttacking()
    {
        if (m_CanAttack)
        {
            // A dead player blocks new attacks without consuming m_CanAttack, so attacks can
            // resume if the player is alive again.
            if (Player.Instance.unitHealth.isDead)
            {
                return;
            }

            if (m_Target != null)
            {
                float distance = Vector3.Distance(myTransform.position, m_Target.position);

                if (distance <= attackRange)
                {
                    TriggerAttack();
                }
            }
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Triggers an attack on the animator playing the attack animation.
    /// </summary>
    private void TriggerAttack()
    {
        // The recharge starts even when no animator or hash is set, so the attack opportunity is
        // still used up.
        m_CanAttack = false;

        if (m_Animator != null && m_AttackHash != null)
        {
            m_Animator.SetTrigger((int)m_AttackHash);
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// This checks the state tag, not the trigger. While the animator is transitioning into the
    /// attack state, the current state can still be the previous one, so this returns false until
    /// the attack state is current.
    /// </summary>
    public bool isAttacking()
    {
        if (m_Animator == null)
        {
            return false;
        }

        return m_Animator.GetCurrentAnimatorStateInfo(0).tagHash == m_AttackTagHash;
    }
    #endregion

    #region Unity/MonoBehaviour Methods
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(myTransform.position, attackRange);
    }
    #endregion
}
