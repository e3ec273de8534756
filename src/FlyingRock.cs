/*
 * Spawns a pooled rock impact effect at the rock's current position.
 */
using UnityEngine;

public class FlyingRock : MonoBehaviour
{
    public void SpawnDustEffect()
    {
        EffectPools.GetPool(EffectType.RockImpact).FastInstantiate(transform.position, Quaternion.identity, null);
    }
}
