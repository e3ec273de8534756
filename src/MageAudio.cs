/*
 * Plays a mage's sounds from the shared MageSoundCues held by AudioEffectsPlayer. Most cues play
 * at once through LimitedAudio without a position. The fireball and the shield loop go through
 * AudioEffectsPlayer with the mage's position and instance ID, and their Stop methods pass the
 * same ID and cue.
 */
using UnityEngine;

public class MageAudio : MonoBehaviour
{
    private Transform m_transform;

    private int ID;

    /// <summary>
    /// Read from the singleton on every access, so AudioEffectsPlayer.Instance must exist before
    /// any call.
    /// </summary>
    private static MageSoundCues soundCues
    {
        get { return AudioEffectsPlayer.Instance.mageSoundCues; }
    }

    private void Awake()
    {
        m_transform = transform;
        ID = GetInstanceID();
    }

    public void PlayHit()
    {
        soundCues.hit.PlayIfAvailable();
    }

    public void PlayFireball()
    {
        AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.fireBall, m_transform.position);
    }

    public void StopFireball()
    {
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.fireBall);
    }

    /// <summary>
    /// The fall and the scream are separate cues, each with its own cooldown and sources, so either
    /// one can play without the other.
    /// </summary>
    public void PlayHeadshotDeathSounds()
    {
        soundCues.headshotFall.PlayIfAvailable();
        soundCues.headshotScream.PlayIfAvailable();
    }

    public void PlayBodyshotDeathSounds()
    {
        soundCues.bodyshotFall.PlayIfAvailable();
        soundCues.bodyshotScream.PlayIfAvailable();
    }

    public void PlayPoisonDeathSounds()
    {
        soundCues.poisonFall.PlayIfAvailable();
        soundCues.poisonScream.PlayIfAvailable();
    }

    public void PlayAirFallImpactSound()
    {
        soundCues.midairFall.PlayIfAvailable();
    }

    public void PlayAirScream()
    {
        soundCues.midairScream.PlayIfAvailable();
    }

    public void PlayShieldCharge()
    {
        soundCues.shieldCharge.PlayIfAvailable();
    }

    public void PlayShieldImpact()
    {
        soundCues.shieldImpact.PlayIfAvailable();
    }

    public void PlayThaw()
    {
        soundCues.thaw.PlayIfAvailable();
    }

    public void PlayDanceTaunt()
    {
        soundCues.disco.PlayIfAvailable();
    }

    public void PlayKissTaunt()
    {
        soundCues.kiss.PlayIfAvailable();
    }

    public void StartShieldLoop()
    {
        AudioEffectsPlayer.Instance.PlayIfAvailable(ID, soundCues.shieldLoop, m_transform.position);
    }

    public void StopShieldLoop()
    {
        AudioEffectsPlayer.Instance.Stop(ID, soundCues.shieldLoop);
    }
}
