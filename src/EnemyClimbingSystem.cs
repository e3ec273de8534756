/*
 * Turns a particle system's emission on whenever an enemy enters the wall and off once the
 * reported enemy count drops to zero, after waiting for the pool manager to initialise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class EnemyClimbingSystem : MonoBehaviour
{
    [SerializeField]
    private new ParticleSystem particleSystem;

    /// <summary>
    /// Cached in Start, so the enter and exit handlers need Start to have finished first.
    /// </summary>
    private ParticleSystem.EmissionModule emission;

    private IEnumerator Start()
    {
        while (!FastPoolManager.Initialized)
            yield return null;

        emission = particleSystem.emission;
    }

    public void EnemyEnteredWall(Enemy enemy, int totalEnemies)
    {
        emission.enabled = true;
    }

    public void EnemyExitedWall(Enemy enemy, int totalEnemies)
    {
        // Exits that leave enemies behind keep emission running.
        if (totalEnemies == 0)
            emission.enabled = false;
    }
}
