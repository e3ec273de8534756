using UnityEngine;

/// <summary>
/// MeleeWeapon controls melee attacks like a sword swing.
/// </summary>
public class MeleeWeapon : Weapon
{
    #region Static Attributes

    /// <summary>
    /// The color defining the weapon's range, ie the sphere that will be hit by the melee attack.
    /// </summary>
    public static readonly Color RangeColor = new Color(1, 0, 0, 0.2f);

    /// <summary>
    /// The highlight color defining the the edge of the circle defining the weapons range, ie the sphere that will be hit by the melee attack.
    /// </summary>
    public static readonly Color RangeWireColor = new Color(1, 0, 0, 0.2f);

    #endregion

    #region Inspector

    /// <summary>
    /// How much damage this weapon does per hit.
    /// </summary>
    [Tooltip("How much damage this weapon does per hit.")]
    [UnityEngine.Header("Melee Settings")]
    public uint Damage = 100;

    /// <summary>
    /// How large of a sphere to apply damage to.
    /// </summary>
    [Tooltip("How much range this melee weapon has.")]
    public float RangeRadius = 1.25f;

    /// <summary>
    /// Which layers can be hit by the melee weapon.
    /// </summary>
    [Tooltip("Every collider hit by this weapon, masked to these layers, will be sent a hit message.")]
    public LayerMask AttackMask = ~0;

    /// <summary>
    /// How strongly a hit will knock back an enemy.
    /// </summary>
    [Tooltip("How much force is applied to hit objects.")]
    public float AttackForce = 2;

    /// <summary>
    /// Where on the world the attack occurred at, explicitly for particle/sound effects.
    /// </summary>
    [HideInInspector]
    public Vector3 CollisionPoint = Vector3.zero;

    /// <summary>
    /// The direction the attack is being applied at an object, explicitly for a raycast hit force.
    /// </summary>
    [HideInInspector]
    public Vector3 CollisionVelocity = Vector3.zero;

    #endregion

    #region Public Functions

    /// <summary>
    /// Attempts to fire the weapon, triggering the \"Fired\" event.
    /// </summary>
    public virtual void Attack()
    {
        Fire();
    }

    #endregion

    #region Unity Implementations

    /// <summary>
    /// Hit detection is tied to OnFired, so it runs only when Fire actually fires. It does not run
    /// on Attack calls that cycling or reloading blocks.
    /// </summary>
    protected virtual void OnEnable()
    {
        OnFired += OnAttacked;
    }

    protected virtual void OnDisable()
    {
        OnFired -= OnAttacked;
    }

    /// <summary>
    /// Sends a hit message to every collider within range when this weapon is fired.
    /// </summary>
    private void OnAttacked()
    {
        // The sphere is centred on this transform. Each overlapping collider on AttackMask gets
        // its own message, so an object with several colliders is hit several times.
        Collider[] hits = Physics.OverlapSphere(transform.position, RangeRadius, AttackMask);
        if (hits != null &&
            hits.Length > 0)
        {
            // CollisionPoint and CollisionVelocity are public fields that receivers read during
            // SendMessage, so they are set before each call. The velocity is recomputed for every
            // target.
            CollisionPoint = transform.position;

            for (int i = 0; i < hits.Length; ++i)
            {
                Collider c = hits[i];
                if (c != null)
                {
                    // This is the direction from the weapon to the hit collider, scaled by
                    // AttackForce. A force of 2 gives a vector of length 2.
                    CollisionVelocity = SimpleMath.NormalizedDirectionTo(CollisionPoint, c.transform.position) * AttackForce;
                    // With DontRequireReceiver, colliders without an OnHitByMelee handler are
                    // passed over without an error.
                    c.SendMessage("OnHitByMelee", this, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    protected virtual void OnDrawGizmosSelected()
    {
        Gizmos.color = RangeColor;
        Gizmos.DrawSphere(transform.position, RangeRadius);
        Gizmos.DrawSphere(transform.position, -RangeRadius);

        Gizmos.color = RangeWireColor;
        Gizmos.DrawWireSphere(transform.position, RangeRadius);
    }

    #endregion
}
