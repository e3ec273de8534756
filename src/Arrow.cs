/*
 * Pooled physics arrow that is placed with InitArrow, fired with Launch, turned along its velocity
 * each physics step, and handed back to its pool by timeout, by being disabled, or by pool
 * despawn. Collision and trigger callbacks both go through CollisionEntered, which ignores hits
 * before launch or after landing and skips a repeated hittable. Ricochet-tagged colliders deflect
 * the arrow without landing it, and anything else calls OnLanding to deal damage or spawn terrain
 * dust. A static hit streak is shared by every arrow: each damaging hit raises it, while a landing
 * on a non-hittable, or a despawn of an arrow that never collided, sets it back to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class Arrow : MonoBehaviour, IFastPoolItem
{
    /// <summary>
    /// Value passed to FastDestroy through arrowType; None is -1, so Standard starts at 0.
    /// </summary>
    public enum Type
    {
        None = -1,
        Standard,
        Lightning,
        Explosive,
        Fungi,
        Frost
    }

    /// <summary>
    /// Compared against collider tags: Critical marks a critical hit, Terrain spawns dust on a
    /// miss, and Rock, Shield, Armor and Castle make the arrow ricochet.
    /// </summary>
    public const string arrowTag 			= "Arrow";
    public const string criticalTag 		= "Critical";
    public const string terrainTag 			= "Terrain";
    public const string armorTag 			= "Armor";
    public const string rockTag 			= "Rock";
    public const string shieldTag 			= "Shield";
    public const string castleTag			= "Castle";

    [SerializeField] private uint damage;
    [SerializeField] private ArrowTrail arrowTrail;
    /// <summary>
    /// Seconds after Launch before the arrow returns to its pool; it is read once in Awake into the
    /// cached WaitForSeconds, so changing it later has no effect on that instance.
    /// </summary>
    [SerializeField] private float timeoutTime = 5f;
    [SerializeField] protected Rigidbody arrowRigidbody;
    [SerializeField] private ShadowProjector m_ShadowProjector;
    [SerializeField] private LayerMask layerMask;

    /// <summary>
    /// Set by StickToTransform; it ends the UpdateFlight loop.
    /// </summary>
    protected bool m_Stuck;
    private Transform arrowTransform;

    /// <summary>
    /// Hittable last seen by CollisionEntered, so a second collider belonging to the same hittable
    /// is ignored during the same flight; cleared on Launch and on despawn.
    /// </summary>
    private IHittable m_LastHittable;
    /// <summary>
    /// True once OnLanding runs, which blocks all further collision handling until the arrow is
    /// reset.
    /// </summary>
    private bool m_Collided;
    /// <summary>
    /// True from Launch until despawn; collisions are ignored while it is false.
    /// </summary>
    private bool m_Launched;

    /// <summary>
    /// Reused across flights and reset in InitArrow and OnFastDestroy; the Ricochetted flag set by
    /// CheckRicochet carries over into the hit that eventually lands.
    /// </summary>
    protected HitInfo m_HitInfo = new HitInfo();

    /// <summary>
    /// Last ricochet collider, hittable and time, used to suppress duplicate ricochet effects and
    /// to decide whether a later hit still counts as ricochetted.
    /// </summary>
    private Collider m_LastRicochetCollider;
    private IHittable m_LastRicochetHittable;
    private float m_LastRicochetTime;

    private WaitForFixedUpdate waitForFixedUpdate;
    protected WaitForSeconds waitForSeconds;

    private Vector3 launchPosition = Vector3.zero;

    /// <summary>
    /// Static, so every arrow instance reads and writes the same streak.
    /// </summary>
    private static uint hitStreak = 0;

    // Still not entirely convinced of this property, but it works for now
    // I'm concerned that if we need to start subtyping different arrows, 
    // Standard arrows won't override arrowType
    public virtual Type arrowType
    {
        // The base arrow returns None, and that value is what FastDestroy receives unless a
        // subclass overrides it.
        get { return Type.None; }
    }

    /// <summary>
    /// Places the arrow at the given pose under parent with physics frozen (kinematic, zero
    /// velocity) and clears the per-flight flags, so a pooled instance can be fired again with
    /// Launch.
    /// </summary>
    public virtual void InitArrow(Vector3 worldPosition, Quaternion worldRotation, Transform parent)
    {
        if (arrowTransform == null)
        {
            arrowTransform = transform;
        }

        if (m_ShadowProjector == null)
        {
            m_ShadowProjector = GetComponent<ShadowProjector>();
        }

        if (arrowRigidbody == null)
        {
            arrowRigidbody = GetComponent<Rigidbody>();
        }

        ActivateRigidbody(worldPosition, worldRotation);
        ActivateTransform(worldPosition, worldRotation, parent);
        // Collisions stay off until Launch turns them on, so an unlaunched arrow generates no
        // hits.
        arrowRigidbody.detectCollisions = false; // Turn on collisions when launching

        m_Launched = false;
        m_Collided = false;
        m_HitInfo.Reset();
        m_ShadowProjector.enabled = true;
        gameObject.SetActive(true);
        m_Stuck = false;
    }

    protected virtual void Awake()
    {
        waitForFixedUpdate = new WaitForFixedUpdate();
        waitForSeconds = new WaitForSeconds(timeoutTime);

        if (arrowTransform == null)
        {
            arrowTransform = transform;
        }

        if (m_ShadowProjector == null)
        {
            m_ShadowProjector = GetComponent<ShadowProjector>();
        }

        if (arrowRigidbody == null)
        {
            arrowRigidbody = GetComponent<Rigidbody>();
        }

        if (arrowTrail != null)
        {
            arrowTrail.Init(transform);
        }

    }

    /// <summary>
    /// Disabling the component or deactivating a parent leaves activeSelf true, so the arrow is
    /// handed back to its pool; a direct SetActive(false) leaves activeSelf false and skips this.
    /// </summary>
    protected void OnDisable()
    {
        if (gameObject.activeSelf)
        {
            gameObject.FastDestroy(arrowType);
        }
    }

    /// <summary>
    /// Started by Launch; after timeoutTime the arrow goes back to its pool, unless
    /// StopAllCoroutines in OnFastDestroy ends the coroutine first.
    /// </summary>
    protected virtual IEnumerator TimeOut()
    {
        yield return waitForSeconds;
        gameObject.FastDestroy(arrowType);
    }

    private void CollisionEntered(Collider collider, Vector3 point, Vector3 normal)
    {
        if (!m_Launched || m_Collided)
        {
            return;
        }

        IHittable hittable = null;

        if (ArrowPools.Instance.iHittableColliders.ContainsKey(collider))
        {
            hittable = ArrowPools.Instance.iHittableColliders[collider];
        }

        // Casting to object makes this a reference identity check; a null hittable never matches,
        // so repeated hits on untracked colliders still go through.
        if (hittable != null && (object)hittable == (object)m_LastHittable)
        {
            return;
        }

        m_LastHittable = hittable;

        // A ricochet leaves m_Collided false, so the arrow keeps flying and can still land later.
        if (CheckRicochet(collider, hittable))
        {
            return;
        }

        OnLanding(collider, point, normal, hittable);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only the first contact is used, and a collision with no contacts is ignored.
        if (collision.contacts.Length == 0)
        {
            return;
        }

        ContactPoint contact = collision.contacts[0];
        CollisionEntered(contact.otherCollider, contact.point, contact.normal);
    }

    private void OnTriggerEnter(Collider collider)
    {
        // Triggers report no contact point, so the rigidbody position and world up are passed as
        // point and normal.
        CollisionEntered(collider, arrowRigidbody.position, Vector3.up);
    }

    protected virtual void OnLanding(Collider collider, Vector3 point, Vector3 normal, IHittable hittable)
    {
        // Setting this first makes every later collision in this flight return early in
        // CollisionEntered.
        m_Collided = true;
        m_ShadowProjector.enabled = false;

        if (hittable != null)
        {
            m_HitInfo.Damage = damage;
            m_HitInfo.DamageType = DamageType.Physical;
            //This is hacky but it works
            m_HitInfo.HitStreak = ++hitStreak;

            m_HitInfo.Critical = collider.CompareTag(criticalTag);
            // Straight-line distance from the launch point; for example, launched at the origin
            // and hit at (0,0,99) gives 99, which is at least 98, so Longshot is true.
            m_HitInfo.Longshot = (Vector3.Distance(launchPosition, arrowRigidbody.position) >= 98); // It's not 100 for some reason
            m_HitInfo.Position = transform.position;
            // The flag survives only if the arrow ricochetted this flight and the hit target
            // differs from the hittable it ricochetted off.
            m_HitInfo.Ricochetted = m_HitInfo.Ricochetted && ((object)hittable != (object)m_LastRicochetHittable);

            if (m_HitInfo.Critical)
            {
                StatsRecorder.IncrementStat(StatsNumber.CriticalHits);
            }
            else
            {
                StatsRecorder.IncrementStat(StatsNumber.NormalHits);
            }

            hittable.Hit(m_HitInfo);
        }
        else
        {
            // Landing on anything that is not hittable breaks the shared streak.
            hitStreak = 0;

            if (collider.CompareTag(terrainTag))
            {
                FastPool pool = EffectPools.GetPool(EffectType.StandardArrowDust);

                if (pool != null)
                {
                    pool.FastInstantiate(point, Quaternion.LookRotation(normal), null);
                }
            }
        }
    }

    public void Launch(Vector3 force)
    {
        if (m_Launched)
        {
            return;
        }

		// A second Launch on an arrow already in flight returns above without adding force again.
		m_Launched = true;
		m_LastHittable = null;

        arrowRigidbody.detectCollisions = true;
        arrowRigidbody.isKinematic = false;

        if (arrowTrail != null)
        {
            arrowTrail.ClearLineRenderer();
            arrowTrail.StartTrail();
        }

        // Detached while keeping its world pose, so a parent's movement no longer carries the
        // arrow once it is in flight.
        transform.SetParent(null, true);

        // Recorded after unparenting and read by OnLanding for the Longshot distance.
        launchPosition = arrowRigidbody.position;

        arrowRigidbody.AddForce(force, ForceMode.Impulse);
        // Both coroutines run until OnFastDestroy calls StopAllCoroutines; UpdateFlight also ends
        // when m_Stuck is set.
        StartCoroutine(UpdateFlight());
        StartCoroutine(TimeOut());
    }

    private IEnumerator UpdateFlight()
    {
        while (!m_Stuck)
        {
            // LookRotation needs a non-zero direction, so the rotation is left unchanged while the
            // arrow is at rest.
            if (arrowRigidbody.velocity != Vector3.zero)
            {
                arrowRigidbody.rotation = Quaternion.LookRotation(arrowRigidbody.velocity);
            }

            if (arrowTrail != null)
            {
                arrowTrail.UpdateTrail();
            }

            yield return waitForFixedUpdate;
        }
    }

    /// <summary>
    /// The trail is stopped even when the arrow is already stuck; the rest runs once, freezing
    /// physics and parenting to other with the world pose kept, so the arrow moves with that
    /// transform.
    /// </summary>
    protected virtual void StickToTransform(Transform other)
    {
        if (arrowTrail != null)
        {
            arrowTrail.StopTrail();
            arrowTrail.ClearLineRenderer();
        }

        if (m_Stuck)
        {
            return;
        }

        m_Stuck = true;
        Rigidbody rb = arrowRigidbody;
        rb.isKinematic = true;
        rb.detectCollisions = false;
        arrowTransform.SetParent(other, true);
    }

    protected void ActivateRigidbody(Vector3 worldPosition, Quaternion worldRotation)
    {
        Rigidbody rb = arrowRigidbody;

        //Essentially clamp the Rigidbody properties
        rb.velocity = Vector3.zero;
        rb.position = worldPosition;
        rb.rotation = worldRotation;
        rb.isKinematic = true;
    }

    protected void ActivateTransform(Vector3 worldPosition, Quaternion worldRotation, Transform parent)
    {
        // Detaching and resetting localScale undoes scale inherited from a previous parent, such
        // as the transform it stuck to, before the new world pose is applied.
        if (arrowTransform.parent != null)
        {
            arrowTransform.SetParent(null);
            arrowTransform.localScale = Vector3.one;
        }

        arrowTransform.position = worldPosition;
        arrowTransform.rotation = worldRotation;

        arrowTransform.SetParent(parent, true);
    }

    /// <summary>
    /// Returns true and records the ricochet for Rock, Shield, Armor or Castle tags; any other tag
    /// returns false, so the caller lands the arrow instead.
    /// </summary>
    protected bool CheckRicochet(Collider collider, IHittable hittable)
    {
        RicochetType ricochetType = RicochetType.None;

        switch (collider.tag)
        {
            case rockTag:
                ricochetType = RicochetType.Rock;
                break;
            case shieldTag:
                ricochetType = RicochetType.Shield;
                break;
            case armorTag:
                ricochetType = RicochetType.Armor;
                break;
            case castleTag:
                ricochetType = RicochetType.Castle;
                break;
        }

        if (ricochetType != RicochetType.None)
        {
            // The effect is skipped only when the same collider is hit again within 0.1 s; for
            // example, hits at t=2.00 and t=2.05 give 0.05, so no effect plays, but the state
            // below is still updated.
            if ((m_LastRicochetCollider != collider) || (Time.time - m_LastRicochetTime > 0.1)) // Prevents repetition from dual triggers
            {
                SpawnRicochet(ricochetType);
            }
            m_HitInfo.Ricochetted = true;
            m_LastRicochetCollider = collider;
            m_LastRicochetHittable = hittable;
            m_LastRicochetTime = Time.time;
            return true;
        }

        return false;
    }

    private Vector3 m_LastRicochet = Vector3.zero;

    /// <summary>
    /// Every ricochet type maps to the ArmorRicochet pool. The effect and sound play only when the
    /// arrow is more than 2 units from the last ricochet position; for example, a last ricochet at
    /// (0,0,0) and a new one at (1,0,0) plays nothing.
    /// </summary>
    protected void SpawnRicochet(RicochetType type)
    {
        FastPool fastPool = null;

        switch (type)
        {
            case RicochetType.Armor:
                fastPool = EffectPools.GetPool(EffectType.ArmorRicochet);
                break;
            case RicochetType.Rock:
                fastPool = EffectPools.GetPool(EffectType.ArmorRicochet);
                break;
            case RicochetType.Shield:
                fastPool = EffectPools.GetPool(EffectType.ArmorRicochet);
                break;
            case RicochetType.Castle:
                fastPool = EffectPools.GetPool(EffectType.ArmorRicochet);
                break;
        }

        Vector3 position = transform.position;

        if (Vector3.Distance(m_LastRicochet, position) > 2)
        {
            if (fastPool != null)
            {
                fastPool.FastInstantiate(transform.position, Quaternion.identity, null);
            }

            AudioEffectsPlayer.Instance.PlayRicochet(type, position);
            m_LastRicochet = position;
        }
    }

    #region IFastPoolItem implementation

    public void OnFastInstantiate()
    {

    }

    /// <summary>
    /// Returns the arrow to a launchable state: it clears ricochet and hit memory, freezes physics
    /// and stops the flight and timeout coroutines. A despawn with no landing counts as a miss for
    /// the shared streak.
    /// </summary>
    public void OnFastDestroy()
    {
        if (!m_Collided)
        {
            hitStreak = 0;
        }

        if (arrowTrail != null)
        {
            arrowTrail.ClearLineRenderer();
        }

        m_LastRicochet = Vector3.zero;
        m_LastRicochetCollider = null;
		m_LastRicochetTime = 0f;
        m_LastRicochetHittable = null;
		m_LastHittable = null;

        if (arrowRigidbody != null)
        {
            arrowRigidbody.isKinematic = true;
            arrowRigidbody.detectCollisions = false;
            arrowRigidbody.velocity = Vector3.zero;
        }

        m_Collided = false;
        m_Launched = false;
        m_Stuck = false;
        m_HitInfo.Reset();

        StopAllCoroutines();
    }

    #endregion
}
