/*
 * Poison version of the area effect. DealDamage hands the enemy list to a coroutine that passes
 * over it every m_DamageTickTime for m_NumberOfDamageTicks passes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Extends AreaOfEffect to poison the enemies in range over a number of damage ticks.
/// </summary>
public class FungiExplosion : AreaOfEffect
{
    private WaitForSeconds m_DamageWait;

    [SerializeField]
    private uint m_Ticks = 5;
    [SerializeField]
    private uint m_NumberOfDamageTicks = 16;
    [SerializeField]
    private float m_DamageTickTime = 0.25f;

    protected override void Awake()
    {
        base.Awake();
        m_DamageWait = new WaitForSeconds(m_DamageTickTime);
    }

    protected override void DealDamage(List<Enemy> enemiesInRadius)
    {
        StartCoroutine(DealTickDamage(enemiesInRadius));
    }

    /// <summary>
    /// Each enemy is poisoned at most once, tracked in poisonedEnemies, so later passes skip it.
    /// The first pass runs at once, and with the defaults of 16 passes at 0.25 s the coroutine
    /// lasts 4 s unless OnFastDestroy stops it earlier.
    /// </summary>
    private IEnumerator DealTickDamage(List<Enemy> enemiesInRadius)
    {
        List<Enemy> poisonedEnemies = new List<Enemy>();
        uint elapsedTicks = 0;
        while (true)
        {
            for (int i = 0; i < enemiesInRadius.Count; ++i)
            {
                Enemy enemy = enemiesInRadius[i];
                if (!poisonedEnemies.Contains(enemy))
                {
                    // Poison takes a single application and wears off over time
                    enemy.Poison(m_Damage, m_Ticks, null);
                    poisonedEnemies.Add(enemy);
                }
            }
            yield return m_DamageWait;
            // The counter rises after each wait, so with 16 the loop exits right after the 16th
            // wait.
            if (++elapsedTicks >= m_NumberOfDamageTicks)
            {
                break;
            }
        }
    }
}
