/*
 * Explodable barrel that registers its colliders in the arrow pools' hittable lookup and keeps its
 * own material copy, whose shader lerps show frost, poison, shock, scorch and death states. Its
 * particles restart whenever it is enabled. A hit spawns a pooled Explosion once. The main barrel
 * blows with a widened radius and hides itself, while other barrels explode and also damage a
 * player inside playerRadiusCheck. m_Exploded blocks repeat explosions and fuse changes until
 * ResetCompletely restores the starting state. SpawnCoverExplosion spawns five cutscene explosions
 * instead.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;

public class Explosive : MonoBehaviour, IHittable
{
    // Constants
    private const string enemy_name = "explosiveGrunt";

    // Public Binding
    public AudioSource fuseSource;
    public Material materialPrefab;
    public Renderer explosiveRenderer;
    public uint damageToPlayer = 100;
    public float playerRadiusCheck = 4.0f;
    public bool isMainBarrel = false;

    // Public State
    [HideInInspector]
    public Material materialInstance;

    // Protected State
    ParticleSystem[] m_ParticleSystems;

    // Private State
    bool m_Exploded;
    /// <summary>
    /// Shader property ids are looked up once in Awake and reused by every lerp setter and by
    /// ResetCompletely.
    /// </summary>
    int m_FrostLerpId;
    int m_PoisonedLerpId;
    int m_ElectrocuteId;
    int m_ScorchedLerpId;
    int m_DeathLerpId;

    void Awake()
    {
        GetColliders();
        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>(true);
        m_FrostLerpId = Shader.PropertyToID("_FrozenLerp");
        m_PoisonedLerpId = Shader.PropertyToID("_PoisonLerp");
        m_ElectrocuteId = Shader.PropertyToID("_Electrocute");
        m_ScorchedLerpId = Shader.PropertyToID("_ScorchedLerp");
        m_DeathLerpId = Shader.PropertyToID("_DeathLerp");

        // Each barrel gets its own material copy, so lerp changes affect only this barrel;
        // OnDestroy destroys the copy.
        materialInstance = Instantiate<Material>(materialPrefab);
        if (explosiveRenderer != null)
        {
            explosiveRenderer.material = materialInstance;
        }
    }

    public void GetColliders()
    {
        StartCoroutine(GettingColliders());
    }

    /// <summary>
    /// Waits frame by frame until ArrowPools.Instance exists, then maps every child collider,
    /// including inactive ones, to this barrel so hits on any of them reach Hit.
    /// </summary>
    private IEnumerator GettingColliders()
    {
        while (ArrowPools.Instance == null)
        {
            yield return null;
        }

        Collider[] colliders = gameObject.GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < colliders.Length; ++i)
        {
            ArrowPools.Instance.iHittableColliders.Add(colliders[i], this);
        }
    }

    /// <summary>
    /// Inputs are clamped to 0..1 before being written; e.g. 1.4 is stored as 1.
    /// </summary>
    public void SetPoisonLerp(float lerp)
    {
        if (materialInstance != null)
        {
            materialInstance.SetFloat(m_PoisonedLerpId, Mathf.Clamp01(lerp));
        }
    }

    public void SetShockLerp(float lerp)
    {
        if (materialInstance != null)
        {
            materialInstance.SetFloat(m_ElectrocuteId, Mathf.Clamp01(lerp));
        }
    }

    public void SetFreezeLerp(float lerp)
    {
        if (materialInstance != null)
        {
            materialInstance.SetFloat(m_FrostLerpId, Mathf.Clamp01(lerp));
        }
    }

    public void SetScorchedLerp(float lerp)
    {
        if (materialInstance != null)
        {
            materialInstance.SetFloat(m_ScorchedLerpId, Mathf.Clamp01(lerp));
        }
    }

    public void SetDestroyLerp(float lerp)
    {
        if (materialInstance != null)
        {
            materialInstance.SetFloat(m_DeathLerpId, Mathf.Clamp01(lerp));
        }
        // Fuse volume follows the death lerp inversely, e.g. 0.25 gives 0.75, but only before the
        // explosion, which mutes the fuse.
        if (fuseSource != null && !m_Exploded)
        {
            fuseSource.volume = 1 - lerp;
        }
    }

    public void OnEnable()
    {
        // Each enable restarts every child particle system collected in Awake, including those
        // that were inactive then.
        if (m_ParticleSystems != null)
        {
            for (int i = 0; i < m_ParticleSystems.Length; ++i)
            {
                m_ParticleSystems[i].Play();
            }
        }
    }

    public void OnDestroy()
    {
        if (materialInstance != null)
        {
            Destroy(materialInstance);
            materialInstance = null;
        }
    }

    public void ResetCompletely()
    {
        // Returns the barrel to its unexploded state so it can be hit and explode again: fuse at
        // full volume, all shader lerps at 0, and particles cleared and stopped.
        m_Exploded = false;
        if (fuseSource != null)
        {
            fuseSource.volume = 1;
        }
        if (materialInstance != null)
        {
            materialInstance.SetFloat(m_FrostLerpId, 0);
            materialInstance.SetFloat(m_PoisonedLerpId, 0);
            materialInstance.SetFloat(m_ElectrocuteId, 0);
            materialInstance.SetFloat(m_ScorchedLerpId, 0);
            materialInstance.SetFloat(m_DeathLerpId, 0);
        }
        if (m_ParticleSystems != null)
        {
            for (int i = 0; i < m_ParticleSystems.Length; ++i)
            {
                m_ParticleSystems[i].Clear();
                if (!m_ParticleSystems[i].isStopped)
                {
                    m_ParticleSystems[i].Stop();
                }
            }
        }
    }

    public void SpawnExplosionAndHurtPlayer()
    {
        SpawnExplosion(Quaternion.identity, transform.position);

        // Hurt player if he is close to the explosion.
        Collider[] playerColliders = Physics.OverlapSphere(transform.position, playerRadiusCheck, (1 << LayerMask.NameToLayer("Player")));
        if (playerColliders.Length > 0)
        {
            for (int i = 0; i < playerColliders.Length; ++i)
            {
                Player player = playerColliders[i].GetComponentInParent<Player>();
                if (player != null)
                {
                    string direction = Player.GetDirectionOfHit(transform);
                    player.OnHit(damageToPlayer, enemy_name, direction);
                    break;
                }
            }
        }
    }

    public void SpawnCoverExplosion()
    {
        // Marks the barrel exploded without muting the fuse or hurting the player.
        m_Exploded = true;
        FastPool pool = EffectPools.GetPool(EffectType.CutsceneExplosion);
        if (pool != null)
        {
            Vector3 centerPos = transform.position;
            // Four extra points on world x: two at 10 up and 5 to each side, two at 20 up and 15
            // to each side, plus the barrel's own position.
            Vector3 leftNear = centerPos, rightNear = centerPos, leftFar = centerPos, rightFar = centerPos;
            leftNear.y += 10;
            leftNear.x += 5;
            rightNear.y += 10;
            rightNear.x -= 5;
            leftFar.y += 20;
            leftFar.x += 15;
            rightFar.y += 20;
            rightFar.x -= 15;

            pool.FastInstantiate<Explosion>(centerPos, Quaternion.identity, null).ExplodeAndDespawn();
            pool.FastInstantiate<Explosion>(leftNear, Quaternion.identity, null).ExplodeAndDespawn();
            pool.FastInstantiate<Explosion>(rightNear, Quaternion.identity, null).ExplodeAndDespawn();
            pool.FastInstantiate<Explosion>(leftFar, Quaternion.identity, null).ExplodeAndDespawn();
            pool.FastInstantiate<Explosion>(rightFar, Quaternion.identity, null).ExplodeAndDespawn();
        }
    }

	public void SpawnExplosion(Quaternion rotation, Vector3? position = null)
    {
        m_Exploded = true;
        // m_Exploded is set first, so a later SetDestroyLerp cannot raise the muted fuse again.
        if (fuseSource != null)
        {
            fuseSource.volume = 0;
        }

        FastPool pool = EffectPools.GetPool(EffectType.Explosion);
        if (pool != null)
        {
			// A null position falls back to the barrel's own position.
			Vector3 posToSpawn = position.HasValue ? position.Value : transform.position;
            Explosion inst = pool.FastInstantiate<Explosion>(posToSpawn, rotation, null);
            if (inst != null)
            {
                // The main barrel's blast is widened to radius 20 with inner radius 19; the pooled
                // instance gets its own radii back once the blast has dealt its damage.
                float radius = inst.m_Radius, innerRadius = inst.innerRadius;
                if (isMainBarrel)
                {
                    inst.m_Radius = 20;
                    inst.innerRadius = 19;
                }
                inst.ExplodeAndDespawn();
                inst.m_Radius = radius;
                inst.innerRadius = innerRadius;
            }
        }
    }

    /// <summary>
    /// The hit details are ignored; any hit goes through OnHit.
    /// </summary>
    public void Hit(HitInfo hitInfo)
    {
        OnHit();
    }

    public void OnHit()
    {
        // Once exploded, further hits do nothing until ResetCompletely.
        if (m_Exploded)
        {
            return;
        }

        if (isMainBarrel)
        {
            SpawnExplosion(Quaternion.identity, transform.position);
            // The main barrel is hidden after its blast and skips the player damage check that
            // other barrels run.
            gameObject.SetActive(false);
        }
        else
        {
            SpawnExplosionAndHurtPlayer();
        }
    }
}
