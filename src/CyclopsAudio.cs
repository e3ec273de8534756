/*
 * Turns a cyclops's animation and game events into sound cues, all read from the cue set held by
 * AudioEffectsPlayer.Instance. Most methods just pass the creature's current position to one cue.
 * Some cues track a particular creature: the four damage-type fall and scream cues and the two
 * idles. These get this object's instance ID so they can be updated or stopped for it alone, and
 * LateUpdate feeds the tracked fall and scream cues the current position every frame.
 */
using UnityEngine;

public class CyclopsAudio : MonoBehaviour
{
    /// <summary>
    /// Looked up again on every access rather than cached, so AudioEffectsPlayer.Instance must be
    /// set before any method here runs.
    /// </summary>
    private static CyclopsSoundCues soundCues
    {
        get
        {
            return AudioEffectsPlayer.Instance.cyclopsSoundCues;
        }
    }

    private Transform m_transform;
    private int ID;

    private void Awake()
    {
        // The transform and instance ID are cached once. GetInstanceID is unique among live
        // objects, which makes it the per-creature key for the tracked cues.
        m_transform = transform;
        ID = GetInstanceID();
    }

    /// <summary>
    /// LateUpdate runs after Update, so the position sent reflects this frame's movement. All four
    /// damage types are updated whether or not one of them has been played for this ID.
    /// </summary>
    public void LateUpdate()
    {
        soundCues.explosive.UpdatePlaying(ID, m_transform.position);
        soundCues.freeze.UpdatePlaying(ID, m_transform.position);
        soundCues.poison.UpdatePlaying(ID, m_transform.position);
        soundCues.shock.UpdatePlaying(ID, m_transform.position);
    }

    /// <summary>
    /// Frost maps to the freeze cue, and any other DamageType plays nothing. PlayScream and
    /// PlayFall below use the same mapping.
    /// </summary>
    public void PlayScreamAndFall(DamageType damageType)
    {
        switch (damageType)
        {
            case DamageType.Explosive:
                soundCues.explosive.PlayScreamAndFall(ID);
                break;
            case DamageType.Frost:
                soundCues.freeze.PlayScreamAndFall(ID);
                break;
            case DamageType.Poison:
                soundCues.poison.PlayScreamAndFall(ID);
                break;
            case DamageType.Shock:
                soundCues.shock.PlayScreamAndFall(ID);
                break;
            default:
                break;
        }
    }

    public void PlayScream(DamageType damageType)
    {
        switch (damageType)
        {
            case DamageType.Explosive:
                soundCues.explosive.PlayScream(ID);
                break;
            case DamageType.Frost:
                soundCues.freeze.PlayScream(ID);
                break;
            case DamageType.Poison:
                soundCues.poison.PlayScream(ID);
                break;
            case DamageType.Shock:
                soundCues.shock.PlayScream(ID);
                break;
            default:
                break;
        }
    }

    public void PlayFall(DamageType damageType)
    {
        switch (damageType)
        {
            case DamageType.Explosive:
                soundCues.explosive.PlayFall(ID);
                break;
            case DamageType.Frost:
                soundCues.freeze.PlayFall(ID);
                break;
            case DamageType.Poison:
                soundCues.poison.PlayFall(ID);
                break;
            case DamageType.Shock:
                soundCues.shock.PlayFall(ID);
                break;
            default:
                break;
        }
    }

    public void PlayInjured()
    {
        soundCues.injured.PlayIfAvailable(m_transform.position);
    }

    public void PlayHit()
    {
        soundCues.hit.PlayIfAvailable(m_transform.position);
    }

    public void PlayFootstep()
    {
        soundCues.footsteps.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Only idle indices 2 and 4 have sounds; other values are ignored. These go through
    /// AudioEffectsPlayer with the ID, so StopIdle can end them for this creature.
    /// </summary>
    public void PlayIdle(int idleIndex)
    {
        switch (idleIndex)
        {
            case 2:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.idle2, m_transform.position);
                break;
            case 4:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.idle4, m_transform.position);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Plays the same bodyshotDeath cue as PlayBodyshotDeathScream.
    /// </summary>
    public void PlayHitGroundDead()
    {
        soundCues.bodyshotDeath.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Stops both idle cues for this ID, since the caller does not say which one is playing.
    /// </summary>
    public void StopIdle()
    {
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.idle2);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.idle4);
    }

    /// <summary>
    /// Plays the hit cue, the same one PlayHit uses.
    /// </summary>
    public void PlayExplosionScream()
    {
        soundCues.hit.PlayIfAvailable(m_transform.position);
    }

    public void PlayExplosionDeathScream()
    {
        soundCues.explosionDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayShockScream()
    {
        soundCues.shockDeath.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Starts the vocal and movement celebration cues together.
    /// </summary>
    public void PlayCelebration()
    {
        soundCues.celebration.PlayIfAvailable(m_transform.position);
        soundCues.celebrationMovement.PlayIfAvailable(m_transform.position);
    }

    public void PlayDejected()
    {
        soundCues.dejected.PlayIfAvailable(m_transform.position);
    }

    public void PlayBodyshotDeathScream()
    {
        soundCues.bodyshotDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayCriticalDeathScream()
    {
        soundCues.criticalDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayBodyshotDeathAnim()
    {
        soundCues.bodyshotAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayCriticalDeathAnim()
    {
        soundCues.criticalAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayShockAnim()
    {
        soundCues.shockAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayPoisonAnim()
    {
        soundCues.poisonAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayExplosionAnim()
    {
        soundCues.explosionAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayAttackTell()
    {
        soundCues.attackTell.PlayIfAvailable(m_transform.position);
    }

    public void PlayAttackImpact()
    {
        soundCues.attackImpact.PlayIfAvailable(m_transform.position);
    }

    public void PlayAirDeathLanding()
    {
        soundCues.airDeathLanding.PlayIfAvailable(m_transform.position);
    }

    public void PlayJumpBegin()
    {
        soundCues.jumpBegin.PlayIfAvailable(m_transform.position);
    }

    public void PlayJumpApex()
    {
        soundCues.jumpApex.PlayIfAvailable(m_transform.position);
    }

    public void PlayLanding()
    {
        soundCues.landing.PlayIfAvailable(m_transform.position);
    }

    public void PlayThaw()
    {
        soundCues.thaw.PlayIfAvailable(m_transform.position);
    }

    public void PlayGrabBegin()
    {
        soundCues.beginGrab.PlayIfAvailable(m_transform.position);
    }

    public void PlayReachBack()
    {
        soundCues.reachBack.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// The throw is voiced with the release cue.
    /// </summary>
    public void PlayThrow()
    {
        soundCues.release.PlayIfAvailable(m_transform.position);
    }

}
