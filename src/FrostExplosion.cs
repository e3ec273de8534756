/*
 * Frost version of the area effect: every enemy in range is frozen with m_Damage over m_Ticks,
 * then nearby fungi mines are triggered.
 */
using UnityEngine;
using System.Collections.Generic;

public class FrostExplosion : AreaOfEffect
{
    public const string logPrefix = "<color=#A5F2F3>Frost Explosion:</color> ";
    const string explosionSourceName = "ExplosionSource";

    [SerializeField]
    private uint m_Ticks = 10;

    protected override void DealDamage(List<Enemy> enemiesInRadius)
    {
        // Freeze
        for (int i = 0; i < enemiesInRadius.Count; ++i)
        {
            Enemy enemy = enemiesInRadius[i];
            enemy.Freeze(m_Damage, m_Ticks);
        }
        TriggerFungiMines();
    }
}
