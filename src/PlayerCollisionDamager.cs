/*
 * Damages the player through a collider that is switched on and off with SetColliderActivated.
 * Enter and exit callbacks for the player layer track whether the player is touching and record
 * the hit direction. Damage is dealt on entry while the collider is active. It is also dealt when
 * activation is turned on while the player is recorded as touching. Awake makes the collider a
 * trigger on the enemy melee layer and starts it deactivated.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class PlayerCollisionDamager : MonoBehaviour {
    #region Public Fields
    /// <summary>
    /// These fixed layer indices must match the project's layer settings: player detection compares
    /// against the first, and Awake moves this collider onto the second.
    /// </summary>
    public const int playerLayer = 10;
    public const int enemyMeleeLayer = 28;
    public uint m_Damage = 50;
    public string m_EnemyType = string.Empty;
    #endregion

    #region Private Fields
    private bool m_ColliderActive;
    private Collider m_Collider;
    private bool m_CollidingWithPlayer;
    private string m_LastPlayerHitDirection = string.Empty;
    #endregion

    #region Public Properties
    public bool colliderActive { get { return m_ColliderActive; } }
    #endregion

    #region Unity/MonoBehaviour Methods
    void Awake()
    {
        m_Collider = GetComponent<Collider>();

        if (m_Collider != null)
        {
            m_Collider.isTrigger = true;
            // The collider comes from this object, so this changes the layer of this GameObject.
            m_Collider.gameObject.layer = enemyMeleeLayer;
        }

        // Starts disabled, so no damage can happen until something calls
        // SetColliderActivated(true).
        SetColliderActivated(false);
    }
    #endregion

    #region Public Methods
    public void SetColliderActivated(bool value)
    {
        m_ColliderActive = value;

        if (m_Collider != null)
        {            
            m_Collider.enabled = m_ColliderActive;
        }

        // If the player was last recorded as touching, turning the collider on deals damage at
        // once using the stored direction. Each call with true while touching deals damage again.
        if (m_ColliderActive && m_CollidingWithPlayer)
        {
            Player.Instance.OnHit(m_Damage, m_EnemyType, m_LastPlayerHitDirection);
        }
    }
    #endregion

    #region Collision Detection Methods
    void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.layer.Equals(PlayerCollisionDamager.playerLayer))
        {
            m_CollidingWithPlayer = true;
            m_LastPlayerHitDirection = Player.GetDirectionOfHit(this.transform);

            if (!m_ColliderActive)  // If the collider is not activated this will do nothing.
            {
                return;
            }

            Player.Instance.OnHit(m_Damage, m_EnemyType, m_LastPlayerHitDirection);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer.Equals(PlayerCollisionDamager.playerLayer))
        {
            // The player is recognized only by layer. The direction is recorded even while the
            // collider is inactive, so a later activation can use it.
            m_CollidingWithPlayer = true;
            m_LastPlayerHitDirection = Player.GetDirectionOfHit(this.transform);

            if (!m_ColliderActive)  // If the collider is not activated this will do nothing.
            {
                return;
            }

            Player.Instance.OnHit(m_Damage, m_EnemyType, m_LastPlayerHitDirection);
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.layer.Equals(PlayerCollisionDamager.playerLayer))
        {
            m_CollidingWithPlayer = false;
        }
    }

    /// <summary>
    /// Leaving clears the touching flag, so a later activation no longer deals immediate damage.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer.Equals(PlayerCollisionDamager.playerLayer))
        {
            m_CollidingWithPlayer = false;
        }
    }
    #endregion
}
