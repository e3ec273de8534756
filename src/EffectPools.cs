/*
 * Keeps one scene-wide pool manager for visual effects and maps each effect type to a fixed key in
 * the inherited Pools dictionary. The first instance to run SetInstance becomes the static
 * Instance and gets a fresh collider-to-ITriggerable lookup, which other code can fill and query.
 * Any duplicate destroys its own GameObject, so the lookup exists only on the surviving manager.
 * GetPool returns null for None and throws when the mapped key has no pool, so callers must handle
 * both a null result and an exception.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectPools : FastPoolManager
{
    public static EffectPools Instance { get; private set; }

    public Dictionary<Collider, ITriggerable> iTriggerableColliders { get; private set; }

    /// <summary>
    /// Returns true only for the instance that claimed the slot. A false result means this object
    /// is being destroyed and the caller should not use it further.
    /// </summary>
    protected override bool SetInstance()
    {
        if (Instance == null)
        {
            Instance = this;
            iTriggerableColliders = new Dictionary<Collider, ITriggerable>();
            return true;
        }

        Destroy(gameObject);
        return false;
    }

    /// <summary>
    /// Keys run 0 to 18 in case order, not grouped by kind. For example MultishotX10 reads key 13
    /// while MultishotX3 and MultishotX5 read 17 and 18. Adding an effect therefore needs a new
    /// case with an unused key, and the pool must be registered under that same key. A listed type
    /// whose key is missing, or any unlisted value, reaches the throw below. Instance must be set
    /// before the first call.
    /// </summary>
    public static FastPool GetPool(EffectType effectType)
    {
        switch (effectType)
        {
            case EffectType.None:
                return null;
            case EffectType.Explosion:
                if (Instance.Pools.ContainsKey(0)) return Instance.Pools[0];
                break;
            case EffectType.LightningStrike:
                if (Instance.Pools.ContainsKey(1)) return Instance.Pools[1];
                break;
            case EffectType.StandardArrowDust:
                if (Instance.Pools.ContainsKey(2)) return Instance.Pools[2];
                break;
            case EffectType.CyclopsFootstepEffect:
                if (Instance.Pools.ContainsKey(3)) return Instance.Pools[3];
                break;
            case EffectType.MageFireball:
                if (Instance.Pools.ContainsKey(4)) return Instance.Pools[4];
                break;
            case EffectType.CyclopsDeathImpactEffect:
                if (Instance.Pools.ContainsKey(5)) return Instance.Pools[5];
                break;
            case EffectType.GruntGroundImpactEffect:
                if (Instance.Pools.ContainsKey(6)) return Instance.Pools[6];
                break;
            case EffectType.FrostExplosion:
                if (Instance.Pools.ContainsKey(7)) return Instance.Pools[7];
                break;
            case EffectType.ArmorRicochet:
                if (Instance.Pools.ContainsKey(8)) return Instance.Pools[8];
                break;
            case EffectType.LongShot:
                if (Instance.Pools.ContainsKey(9)) return Instance.Pools[9];
                break;
            case EffectType.FireworkSmoke:
                if (Instance.Pools.ContainsKey(10)) return Instance.Pools[10];
                break;
            case EffectType.RockImpact:
                if (Instance.Pools.ContainsKey(11)) return Instance.Pools[11];
                break;
            case EffectType.CutsceneExplosion:
                if (Instance.Pools.ContainsKey(12)) return Instance.Pools[12];
                break;
            case EffectType.MultishotX10:
                if (Instance.Pools.ContainsKey(13)) return Instance.Pools[13];
                break;
            case EffectType.RicochetEffect:
                if (Instance.Pools.ContainsKey(14)) return Instance.Pools[14];
                break;
            case EffectType.FungiMine:
                if (Instance.Pools.ContainsKey(15)) return Instance.Pools[15];
                break;
            case EffectType.FungiSpores:
                if (Instance.Pools.ContainsKey(16)) return Instance.Pools[16];
                break;
            case EffectType.MultishotX3:
                if (Instance.Pools.ContainsKey(17)) return Instance.Pools[17];
                break;
            case EffectType.MultishotX5:
                if (Instance.Pools.ContainsKey(18)) return Instance.Pools[18];
                break;
            default:
                break;
        }

        throw new UnityException("No EffectPool exists for type " + effectType);
    }
}
