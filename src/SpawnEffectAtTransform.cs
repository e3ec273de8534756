/*
 * SpawnEffect takes a pooled instance of effectToSpawn from EffectPools and places it at
 * atTransform's position with no parent. The instance is rotated so its forward axis points up.
 * Nothing is spawned if either the target transform or the pool is missing.
 */
using UnityEngine;

public class SpawnEffectAtTransform : MonoBehaviour
{
    public EffectType effectToSpawn;
    public Transform atTransform;

    public void SpawnEffect()
    {
        if (atTransform != null)
        {
            FastPool effectPool = EffectPools.GetPool(effectToSpawn);
            if (effectPool != null)
            {
                effectPool.FastInstantiate(atTransform.position, Quaternion.LookRotation(Vector3.up), null);
            }
        }
    }
}
