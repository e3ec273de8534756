/*
 * Plays an audio source once the pool manager is initialised. It then blends the mixer to the
 * on-wall snapshot when an enemy enters, and back to the off-wall snapshot when the reported count
 * reaches zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class EnemyOnWallSystem : MonoBehaviour
{
    [SerializeField]
    private AudioMixerSnapshot m_OnWallSnapshot = default(AudioMixerSnapshot);
    [SerializeField]
    private AudioMixerSnapshot m_OffWallSnapshot = default(AudioMixerSnapshot);
    [SerializeField]
    private AudioSource m_Source = default(AudioSource);
    [SerializeField]
    private float m_OnWallTransitionTime = 0.1f;
    [SerializeField]
    private float m_OffWallTransitionTime = 1.0f;

    private IEnumerator Start()
    {
        while (!FastPoolManager.Initialized)
            yield return null;

        m_Source.Play();
    }

    public void EnemyEnteredWall(Enemy enemy, int totalEnemies)
    {
        m_OnWallSnapshot.TransitionTo(m_OnWallTransitionTime);
    }

    public void EnemyExitedWall(Enemy enemy, int totalEnemies)
    {
        // Only the last exit, with a count of 0, restores the off-wall mix.
        if (totalEnemies == 0)
            m_OffWallSnapshot.TransitionTo(m_OffWallTransitionTime);
    }
}
