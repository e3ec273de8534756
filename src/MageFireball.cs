/*
 * Drives a pooled fireball projectile. Awake registers all of its child colliders in the hittable
 * table of ArrowPools once that singleton exists, which routes hits on those colliders to Hit.
 * Launch applies one impulse and starts a coroutine that hands the object to FastDestroy after
 * timeout seconds or after sizzleDistance units of travel, whichever comes first. Touching a
 * player deals damage and plays an explosion cue; touching anything else plays a sizzle cue. In
 * both cases the object goes to FastDestroy. OnFastInstantiate and OnFastDestroy reset the flags
 * and the rigidbody between uses.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class MageFireball : MonoBehaviour, IFastPoolItem, IHittable {
    #region Public Fields
    [SerializeField]
    private uint damage = 50;
    [SerializeField]
    private float timeout = 20.0f;
    [SerializeField]
    private float speed = 10;
    [SerializeField]
    private float sizzleDistance = 200;
    [SerializeField]
    private Rigidbody m_Rigidbody;
    #endregion

    #region Private Fields

    private float m_DistanceTraveled;
    private Vector3 m_LastPosition = Vector3.zero;
    private bool m_Launched = false;
    private float m_ElapsedTimeout = 0;
    private bool m_Hit;

    #endregion

    #region Unity/MonoBehaviour Methods 
    public EffectType effectType { get { return EffectType.MageFireball; } }
    public Enemy.Type enemyType { get { return Enemy.Type.MageFireball; } }

    private void Awake()
    {
        GetColliders();

        if (m_Rigidbody == null)
        {
            m_Rigidbody = GetComponent<Rigidbody>();
        }
    }

    public void GetColliders()
    {
        StartCoroutine(GettingColliders());
    }

    /// <summary>
    /// Polls once per frame until ArrowPools.Instance is non-null. It then registers every child
    /// collider, including inactive ones because of the true argument, against this fireball.
    /// </summary>
    private IEnumerator GettingColliders()
    {
        while (ArrowPools.Instance == null)
        {
            yield return null;
        }

        var colliders = gameObject.GetComponentsInChildren<Collider>(true);

        for (int i = 0; i < colliders.Length; i++)
        {
            ArrowPools.Instance.iHittableColliders.Add(colliders[i], this);
        }
    }

    private IEnumerator TimeOut()
    {
        // Distance is summed from frame-to-frame movement, starting at the position stored in
        // Launch. For example, at a steady 25 units per second, 200 units is covered in 8 seconds,
        // well before the 20-second timeout.
        while (m_ElapsedTimeout < timeout && m_DistanceTraveled < sizzleDistance)
        {
            m_ElapsedTimeout += Time.deltaTime;
            m_DistanceTraveled += Vector3.Distance(transform.position, m_LastPosition);
            m_LastPosition = transform.position;

            yield return null;
        }

        gameObject.FastDestroy(effectType);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Launch should follow OnFastInstantiate. The impulse adds to whatever velocity the body
    /// already has, and a direction that is not unit length scales the force by its length.
    /// </summary>
    public void Launch(Vector3 direction)
    {
        m_Launched = true;
        m_Rigidbody.AddForce(direction * speed, ForceMode.Impulse);
        m_LastPosition = transform.position;
        StartCoroutine(TimeOut());
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Collisions before Launch are ignored, so touching something while the fireball is being
        // placed has no effect.
        if (!m_Launched)
        {
            return;
        }

        // GetComponentInParent finds a Player on the hit collider itself or on any of its
        // ancestors.
        var player = collision.collider.GetComponentInParent<Player>();

        if (player != null)
        {
            string directionOfHit = Player.GetDirectionOfHit(transform);
            player.OnHit(damage, enemyType.ToString(), directionOfHit);
            AudioEffectsPlayer.Instance.mageSoundCues.fireballExplosion.PlayIfAvailable(transform.position);
        }
        else
        {
            AudioEffectsPlayer.Instance.mageSoundCues.fireballSizzle.PlayIfAvailable(transform.position);
        }

        gameObject.FastDestroy(effectType);
    }
    #endregion

    #region IHittable Methods
    /// <summary>
    /// Hit does not remove the fireball. It plays death effects, adds score and records a death,
    /// and m_Hit limits these to once per spawn.
    /// </summary>
    public void Hit(HitInfo hitInfo)
    {
        ///This will run any effect methods (such as Marksman lit weapons) for shooting a Mage Fireball.
        if (m_Hit)
        {
            return;
        }

        m_Hit = true; // Done in case there is multiple colliders on this object.

        Enemy.ShowDeathEffects(hitInfo);
        ScoreController.Score += ScoreController.CalculateScore(hitInfo, enemyType);
        StatsRecorder.IncrementDeath(enemyType);
    }
    #endregion

    #region IFastPoolItem Methods
    /// <summary>
    /// Only this method clears m_Hit; OnFastDestroy leaves it set. A hit fireball therefore ignores
    /// further hits until its next spawn.
    /// </summary>
    public void OnFastInstantiate()
    {
        if (m_Rigidbody != null)
        {
            m_Rigidbody.isKinematic = false;
            m_Rigidbody.detectCollisions = true;
            m_Rigidbody.velocity = Vector3.zero;
        }

        m_ElapsedTimeout = 0;
        m_DistanceTraveled = 0;
        m_Launched = false;
        m_Hit = false;
    }

    /// <summary>
    /// A kinematic body with collisions off neither moves nor raises OnCollisionEnter while pooled.
    /// StopAllCoroutines ends TimeOut, and also the collider-registration loop if it is still
    /// waiting.
    /// </summary>
    public void OnFastDestroy()
    {
        if (m_Rigidbody != null)
        {
            m_Rigidbody.isKinematic = true;
            m_Rigidbody.detectCollisions = false;
            m_Rigidbody.velocity = Vector3.zero;
        }

        m_ElapsedTimeout = 0;
        m_DistanceTraveled = 0;
        m_Launched = false;

        StopAllCoroutines();
    }
    #endregion
}
