/*
 * Returns a pooled effect through gameObject.FastDestroy when it is finished. The serialized Type
 * chooses the trigger: after a fixed delay, when the child particle system is no longer alive, or
 * when the child audio source stops. The IFastPoolItem method OnFastInstantiate starts either the
 * delay timer or a once-a-second check, and restarts effects marked play-on-awake. OnFastDestroy
 * stops those coroutines and can clear leftover particles, so a reused instance starts fresh.
 */
using System.Collections;
using UnityEngine;

public class FPEffectDespawner : MonoBehaviour, IFastPoolItem
{
    [SerializeField]
    private FPEffectDespawner.Type type;

    [SerializeField]
    private EffectType effectType;

    /// <summary>
    /// Seconds to wait for the Delayed type; zero or less hands the object back on the first
    /// coroutine step.
    /// </summary>
    [SerializeField]
    private float delay;

    [SerializeField]
    private bool resetParticleSystem;

    private AudioSource aSource;
    private ParticleSystem pSystem;

    private void Awake()
    {
        aSource = GetComponentInChildren<AudioSource>();
        pSystem = GetComponentInChildren<ParticleSystem>();

        // A missing component is only logged; CheckAlive later treats the null as finished and
        // despawns after its first one-second wait.
        if (type == Type.OnAudioSourceStop &&
            aSource == null)
        {
            Debug.LogError("No AudioSource found on " + transform.name);
        }
        else if (type == Type.OnParticlesDead &&
                pSystem == null)
        {
            Debug.LogError("No ParticleSystem found on " + transform.name);
        }
    }

    public void OnFastInstantiate()
    {
        if (type == Type.Delayed)
        {
            StartCoroutine(Despawn(delay));
        }
        else
        {
            StartCoroutine(CheckAlive());
        }

        // Effects marked play-on-awake are started explicitly on each spawn; Play(true) also plays
        // child particle systems.
        if (pSystem != null && pSystem.playOnAwake)
        {
            pSystem.Play(true);
        }

        if (aSource != null && aSource.playOnAwake)
        {
            aSource.Play();
        }
    }

    public void OnFastDestroy()
    {
        // Stopping every coroutine cancels a pending Despawn or CheckAlive, so an instance already
        // handed back cannot be destroyed again after it is reused.
        StopAllCoroutines();

        if (pSystem != null && resetParticleSystem)
        {
            // Clear(true) removes live particles from this system and its children, so a reused
            // instance shows none left over from its last use.
            pSystem.Clear(true);
        }
    }

    private IEnumerator Despawn(float despawn_delay)
    {
        // CheckAlive passes -1, which skips the wait and despawns immediately.
        if (despawn_delay > 0)
        {
            yield return new WaitForSeconds(despawn_delay);
        }

        gameObject.FastDestroy(effectType);
    }

    private IEnumerator CheckAlive()
    {
        // One WaitForSeconds object is reused for every loop, so despawning can lag up to one
        // second after the effect ends.
        var sleepTime = new WaitForSeconds(1);
        for (;;)
        {
            yield return sleepTime;

            if (type == Type.OnAudioSourceStop)
            {
                if (aSource == null || !aSource.isPlaying)
                {
                    // Despawn runs as its own coroutine, and the break ends this check loop.
                    StartCoroutine(Despawn(-1));
                    break;
                }
            }

            if (type == Type.OnParticlesDead)
            {
                if (pSystem == null || !pSystem.IsAlive(true))
                {
                    StartCoroutine(Despawn(-1));
                    break;
                }
            }
        }
    }

    public enum Type
    {
        Delayed,
        OnParticlesDead,
        OnAudioSourceStop
    }
}
