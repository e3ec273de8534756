/*
 * Gives each grunt a set of sound calls, all playing cues from the one GruntSoundCues held by the
 * AudioEffectsPlayer singleton. Most methods play a LimitedAudio cue at once at the grunt's
 * position. Damage-typed fall and scream requests go instead into one of four FallScreamAudio
 * slots, which all grunts share, and each slot holds a single pending request. LateUpdate then
 * lets the grunt that owns a pending request play it. Cues that are stopped later go through
 * AudioEffectsPlayer with this grunt's instance ID, and the Stop methods pass the same ID and cue.
 */
using UnityEngine;

public class GruntAudio : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake so every play call reads the position from it.
    /// </summary>
    private Transform m_transform;

    /// <summary>
    /// This grunt's Unity instance ID, set in Awake. It is the key that
    /// FallScreamAudio.UpdatePlaying matches against, and it is passed to the AudioEffectsPlayer
    /// play and stop calls.
    /// </summary>
    private int ID;


    /// <summary>
    /// Read through the AudioEffectsPlayer singleton on every access and never cached, so
    /// AudioEffectsPlayer.Instance must be set before any method here runs, LateUpdate included.
    /// </summary>
    private static GruntSoundCues soundCues
    {
        get
        {
            return AudioEffectsPlayer.Instance.gruntSoundCues;
        }
    }


    private void Awake()
    {
        m_transform = transform;
        ID = GetInstanceID();
    }

    /// <summary>
    /// Each damage type has its own slot, so one request per type can be resolved each frame. A
    /// slot's request plays only in the LateUpdate of the grunt whose ID it holds, and it is
    /// cleared there. For every other grunt the call returns at once. Unity runs LateUpdate after
    /// all Update calls, so a request made during Update is resolved in the same frame.
    /// </summary>
    public void LateUpdate()
    {
        soundCues.explosive.UpdatePlaying(ID, m_transform.position);
        soundCues.freeze.UpdatePlaying(ID, m_transform.position);
        soundCues.poison.UpdatePlaying(ID, m_transform.position);
        soundCues.shock.UpdatePlaying(ID, m_transform.position);
    }

    /// <summary>
    /// Frost maps to the freeze slot, and any other DamageType does nothing. A FallAndScream
    /// request replaces a pending Scream or Fall from any grunt, but a second FallAndScream in the
    /// same frame is ignored. For example, grunt A calls PlayFall(Explosive) and then grunt B calls
    /// PlayScreamAndFall(Explosive): the slot becomes FallAndScream for B, A's fall is dropped, and
    /// any later request from another grunt that frame is ignored.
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
        }
    }

    /// <summary>
    /// Claims the slot only when nothing is pending for that damage type this frame. Otherwise the
    /// request is dropped, not queued.
    /// </summary>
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
        }
    }

    /// <summary>
    /// Like PlayScream, a fall claims only an empty slot.
    /// </summary>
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
        }
    }

    public void PlayCough()
    {
        // A direct play can stay silent if the cue's cooldown or sources refuse it.
        soundCues.cough.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Only indices 1 to 3 play, and any other value does nothing. Taunts go through
    /// AudioEffectsPlayer with this ID, and StopIdle passes the same ID and cues.
    /// </summary>
    public void PlayTaunt(int tauntIndex)
    {
        switch (tauntIndex)
        {
            case 1:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.taunt1, m_transform.position);
                break;
            case 2:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.taunt2, m_transform.position);
                break;
            case 3:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.taunt3, m_transform.position);
                break;
        }
    }

    public void PlayExplosiveStandUp()
    {
        soundCues.standUp.PlayIfAvailable(m_transform.position);
    }

    public void PlayExplosiveRecovery()
    {
        soundCues.recovery.PlayIfAvailable(m_transform.position);
    }

    public void PlayThreaten()
    {
        soundCues.threatenAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayStandUp()
    {
        soundCues.standUpAnim.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Indices 2 to 5 map to idle2 to idle5. Any other index plays nothing.
    /// </summary>
    public void PlayIdle(int idleIndex)
    {
        switch (idleIndex)
        {
            case 2:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.idle2, m_transform.position);
                break;
            case 3:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.idle3, m_transform.position);
                break;
            case 4:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.idle4, m_transform.position);
                break;
            case 5:
                AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.idle5, m_transform.position);
                break;
        }
    }

    /// <summary>
    /// Covers every cue started by PlayIdle and PlayTaunt, using the same ID.
    /// </summary>
    public void StopIdle()
    {
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.idle2);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.idle3);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.idle4);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.idle5);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.taunt1);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.taunt2);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.taunt3);
    }

    public void PlayClamber()
    {
        soundCues.clamberAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayImpact()
    {
        soundCues.impact.PlayIfAvailable(m_transform.position);
    }

    public void PlayWallDeathScream()
    {
        AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.wallDeath, m_transform.position);
    }

    public void PlayPoisonDeathScream()
    {
        soundCues.poisonDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayFrostDeathAnim()
    {
        soundCues.frostAnim.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Stops the two screams started by PlayWallDeathScream and PlayFlyingDeathScream. These are
    /// the only death screams played through AudioEffectsPlayer with this ID.
    /// </summary>
    public void StopFallingDeathScream()
    {
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.wallDeath);
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.flyingDeath);
    }

    public void PlayCrashLanding()
    {
        soundCues.crashLandingAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayBodyshotDeathScream()
    {
        soundCues.bodyshotDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayExplosionScream()
    {
        soundCues.explosionDeath.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// criticalSpinDeath is the same LimitedAudio object that GruntSoundCues gives the explosive
    /// slot as its scream. This call and that slot therefore share clips, sources and cooldown.
    /// </summary>
    public void PlayCriticalSpinScream()
    {
        soundCues.criticalSpinDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayFlyingDeathScream()
    {
        AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.flyingDeath, m_transform.position);
    }

    public void PlayCriticalFlipScream()
    {
        // criticalFlipDeath is likewise the scream of the freeze slot, and poisonDeath is the
        // scream of the poison slot.
        soundCues.criticalFlipDeath.PlayIfAvailable(m_transform.position);
    }

    public void PlayBodyshotDeathAnim()
    {
        soundCues.bodyshotAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayCriticalSpinAnim()
    {
        soundCues.criticalSpinAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayCriticalFlipAnim()
    {
        soundCues.criticalFlipAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayShockAnim()
    {
        soundCues.shockAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayFreezeAnim()
    {
        soundCues.freezeAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayExplosionAnim()
    {
        soundCues.explosionAnim.PlayIfAvailable(m_transform.position);
    }

    public void PlayPoisonAnim()
    {
        soundCues.poisonAnim.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Started by ID and position through AudioEffectsPlayer, and paired with StopFlySound.
    /// </summary>
    public void PlayFly()
    {
        AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.fly, m_transform.position);
    }

    public void StopFlySound()
    {
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.fly);
    }

    public void PlayAttack()
    {
        soundCues.attack.PlayIfAvailable(m_transform.position);
    }

    public void PlayGrowl()
    {
        soundCues.growl.PlayIfAvailable(m_transform.position);
    }

    public void PlayClimb()
    {
        soundCues.climb.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// This call is deferred, unlike the other explosive sounds. It requests a fall in the
    /// explosive slot, which plays only in LateUpdate and only if no other explosive request was
    /// already pending this frame.
    /// </summary>
    public void PlayExplosiveKnockDown()
    {
        soundCues.explosive.PlayFall(ID);
    }

    public void PlayRage()
    {
        soundCues.rage.PlayIfAvailable(m_transform.position);
    }

    public void PlayThaw()
    {
        soundCues.thaw.PlayIfAvailable(m_transform.position);
    }

    public void PlayLanding()
    {
        soundCues.landing.PlayIfAvailable(m_transform.position);
    }

    /// <summary>
    /// Index 0 plays excited, 1 scared and 2 neutral. Other indices play nothing.
    /// </summary>
    public void PlayWait(int index)
    {
        switch (index)
        {
            case 0:
                soundCues.excitedWait.PlayIfAvailable(m_transform.position);
                break;
            case 1:
                soundCues.scaredWait.PlayIfAvailable(m_transform.position);
                break;
            case 2:
                soundCues.neutralWait.PlayIfAvailable(m_transform.position);
                break;
        }
    }

    public void PlayFootstep()
    {
        soundCues.footsteps.PlayIfAvailable(m_transform.position);
    }

    public void PlayHit()
    {
        soundCues.hit.PlayIfAvailable(m_transform.position);
    }
}
