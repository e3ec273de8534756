/*
 * Pooled area effect: Awake collects the child particle systems and builds one shared wait sized
 * to the longest particle start lifetime or audio clip. ExplodeAndDespawn plays the effect, passes
 * the enemies found within m_Radius to the overridable DealDamage, then returns the object to the
 * pool after that wait. m_Despawning blocks a second explosion until the pool calls
 * OnFastInstantiate or OnFastDestroy. OnFastDestroy also cancels any pending despawn and clears
 * the particles.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pooled area effect that plays its particles and sound and deals damage to all enemies within m_Radius.
/// </summary>
public class AreaOfEffect : MonoBehaviour, IFastPoolItem
{
    [SerializeField]
    private AudioSource m_AudioSource;
    [SerializeField]
    protected EffectType m_EffectType;

    /// <summary>
    /// Built once in Awake from m_DestroyTime and reused by every Despawn, so changing lifetimes or
    /// clips later does not change the wait.
    /// </summary>
    protected WaitForSeconds waitForSeconds;

    public float m_Radius = 5;
    [SerializeField]
    protected uint m_Damage = 200;

    protected float m_DestroyTime { get; private set; }
    protected ParticleSystem[] m_ParticleSystems { get; private set; }
    protected bool m_Despawning { get; private set; }

    protected virtual void Awake()
    {
        m_ParticleSystems = GetComponentsInChildren<ParticleSystem>();
        CalculateDestroyTime();
        waitForSeconds = new WaitForSeconds(m_DestroyTime);
    }

    /// <summary>
    /// Takes the largest startLifetime over all particle systems, then raises it to the clip length
    /// if that is longer; e.g. lifetimes 1.5 and 2 with a 3 s clip give 3. With no particles and no
    /// clip the result stays at its default of 0.
    /// </summary>
    private void CalculateDestroyTime()
    {
        for (int i = 0; i < m_ParticleSystems.Length; ++i)
        {
            ParticleSystem ps = m_ParticleSystems[i];
            m_DestroyTime = Mathf.Max(ps.startLifetime, m_DestroyTime);
        }
        if (m_AudioSource != null)
        {
            AudioClip audioClip = m_AudioSource.clip;
            if (audioClip != null && m_DestroyTime < audioClip.length)
            {
                m_DestroyTime = audioClip.length;
            }
        }
    }

    public virtual void ExplodeAndDespawn()
    {
        // A call during the despawn wait is ignored, so one pooled instance does not play or deal
        // damage twice.
        if (m_Despawning)
        {
            return;
        }

        PlayEffectAndSound();
        DealDamage(Enemy.OverlapSphere(transform.position, m_Radius));
        StartCoroutine(Despawn());
    }

    /// <summary>
    /// The base version does nothing; subclasses override it to apply their own damage to the list
    /// gathered by ExplodeAndDespawn.
    /// </summary>
    protected virtual void DealDamage(List<Enemy> enemiesInRadius)
    {

    }

    /// <summary>
    /// Uses the same m_Radius as the enemy search, so a blast chains into every mine inside its
    /// area.
    /// </summary>
    protected void TriggerFungiMines()
    {
        List<ITriggerable> fungiMines = FungiMine.OverlapSphere(transform.position, m_Radius);
        for (int i = 0; i < fungiMines.Count; i++)
        {
            ITriggerable fungiMine = fungiMines[i];
            fungiMine.Trigger();
        }
    }

    private void StopEffectAndSound()
    {
        if (m_ParticleSystems != null)
        {
            for (int i = 0; i < m_ParticleSystems.Length; ++i)
            {
                m_ParticleSystems[i].Stop();
                // Clear removes particles still alive, so a reused instance does not show the
                // previous blast.
                m_ParticleSystems[i].Clear();
            }
        }
        if (m_AudioSource != null)
        {
            m_AudioSource.Stop();
        }
    }

    protected void PlayEffectAndSound()
    {
        if (m_ParticleSystems != null)
        {
            for (int i = 0; i < m_ParticleSystems.Length; ++i)
            {
                m_ParticleSystems[i].Play();
                ParticleSystem.EmissionModule emission = m_ParticleSystems[i].emission;
                emission.enabled = true;
            }
        }
        if (m_AudioSource != null)
        {
            m_AudioSource.Play();
        }
    }

    protected IEnumerator Despawn()
    {
        // Set before the first yield, so the flag is already true when ExplodeAndDespawn returns.
        m_Despawning = true;
        yield return waitForSeconds;
        gameObject.FastDestroy(m_EffectType);
    }

    public virtual void OnFastInstantiate()
    {
        m_Despawning = false;
    }

    public virtual void OnFastDestroy()
    {
        // Stopping coroutines cancels a pending Despawn and any damage coroutine a subclass
        // started, so an instance destroyed early is not sent back to the pool again when the old
        // wait ends.
        StopAllCoroutines();
        StopEffectAndSound();
        m_Despawning = false;
    }
}
