/*
 * Plays cutscene sounds for a left and a right side, each on its own AudioSource, with push,
 * launch, ricochet and impact clips per side. Every public method routes through PlayLeftClip or
 * PlayRightClip. Each of these stops only its own source before swapping the clip, so a new sound
 * on one side cuts off that side's previous sound and leaves the other side playing.
 */
using UnityEngine;

public class CutsceneZeroAudio : MonoBehaviour
{
    [SerializeField] private AudioSource m_leftSource;
    [SerializeField] private AudioClip m_leftCyclopsPush;
    [SerializeField] private AudioClip m_leftRockLaunch;
    [SerializeField] private AudioClip m_leftRockRicochet;
    [SerializeField] private AudioClip m_leftRockImpact;
    [SerializeField] private AudioSource m_rightSource;
    [SerializeField] private AudioClip m_rightCyclopsPush;
    [SerializeField] private AudioClip m_rightRockLaunch;
    [SerializeField] private AudioClip m_rightRockRicochet;
    [SerializeField] private AudioClip m_rightRockImpact;

    /// <summary>
    /// Stopping before the clip is swapped makes Play start the new clip from its beginning.
    /// </summary>
    private void PlayLeftClip(AudioClip clip)
    {
        m_leftSource.Stop();
        m_leftSource.clip = clip;
        m_leftSource.Play();
    }

    private void PlayRightClip(AudioClip clip)
    {
        m_rightSource.Stop();
        m_rightSource.clip = clip;
        m_rightSource.Play();
    }

    public void PlayLeftPush()
    {
        PlayLeftClip(m_leftCyclopsPush);
    }

    public void PlayRightPush()
    {
        PlayRightClip(m_rightCyclopsPush);
    }

    public void PlayLeftLaunch()
    {
        PlayLeftClip(m_leftRockLaunch);
    }

    public void PlayRightLaunch()
    {
        PlayRightClip(m_rightRockLaunch);
    }

    public void PlayLeftRicochet()
    {
        PlayLeftClip(m_leftRockRicochet);
    }

    public void PlayRightRicochet()
    {
        PlayRightClip(m_rightRockRicochet);
    }

    public void PlayLeftImpact()
    {
        PlayLeftClip(m_leftRockImpact);
    }

    public void PlayRightImpact()
    {
        PlayRightClip(m_rightRockImpact);
    }
}
