/*
 * Explosion damage for a pooled area effect: enemies within innerRadius take innerDamage through
 * Enemy.Explode, the other enemies within m_Radius take m_Damage, and nearby fungi mines are then
 * triggered.
 */
using UnityEngine;
using System.Collections.Generic;

public class Explosion : AreaOfEffect
{
    public const string logPrefix = "<color=#FFA500>Explosion:</color> ";
    const string explosionSourceName = "ExplosionSource";

    public float knockDownTime;
    public float innerRadius = 5;
    public uint innerDamage = 200;

    protected override void DealDamage(List<Enemy> enemiesInRadius)
    {
        for (int i = 0; i < enemiesInRadius.Count; ++i)
        {
            Enemy enemy = enemiesInRadius[i];
            // Distance is measured between transform positions; e.g. with innerRadius 5, an enemy
            // whose pivot is 4 units away takes innerDamage.
            if (Vector3.Distance(transform.position, enemy.transform.position) <= innerRadius)
            {
                enemy.Explode(innerDamage, 0);
            }
            else
            {
                enemy.Explode(m_Damage, 0);
            }
        }
        TriggerFungiMines();
    }
}
