/*
 * Plays one of four cutscene clips on a single AudioSource. Every public method goes through
 * PlayClip, which stops the source before swapping the clip, so each new sound cuts off the one
 * before it.
 */
using UnityEngine;

public class CutsceneOneAudio : MonoBehaviour
{
    [SerializeField] private AudioSource m_Source;
    [SerializeField] private AudioClip m_gruntThrow;
    [SerializeField] private AudioClip m_rockHitHead;
    [SerializeField] private AudioClip m_headHitWall;
    [SerializeField] private AudioClip m_boom;

    private void PlayClip(AudioClip clip)
    {
        m_Source.Stop();
        m_Source.clip = clip;
        m_Source.Play();
    }

    public void PlayGruntThrow()
    {
        PlayClip(m_gruntThrow);
    }

    public void PlayRockHitHead()
    {
        PlayClip(m_rockHitHead);
    }

    public void PlayHeadHitWall()
    {
        PlayClip(m_headHitWall);
    }

    public void PlayBoom()
    {
        PlayClip(m_boom);
    }
}
