/*
 * Keeps one scene-wide pool manager for enemies and maps each enemy type to a key in the inherited
 * Pools dictionary. The first instance becomes Instance and creates the lookups for throw volumes,
 * landing volumes and enemy colliders. Any later copy destroys itself. GetPool returns null for
 * None and throws when no pool exists for the key.
 */
using Archery.Volume;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPools : FastPoolManager
{
    public static EnemyPools Instance { get; private set; }

    public Dictionary<Collider, ThrowVolume> throwVolumes { get; private set; }
    public List<LandingVolume> landingVolumes { get; private set; }
    public Dictionary<Collider, Enemy> enemyColliders { get; private set; }

    protected override bool SetInstance()
    {
        if (Instance == null)
        {
            Instance = this;
            throwVolumes = new Dictionary<Collider, ThrowVolume>();
            landingVolumes = new List<LandingVolume>();
            enemyColliders = new Dictionary<Collider, Enemy>();
            return true;
        }

        Destroy(gameObject);
        return false;
    }

    /// <summary>
    /// Keys do not follow the case order. Grunt is 1, ArmoredGrunt is 2, Cyclops is 3 and
    /// DynamiteGrunt is 4. No case reads key 0. Check this table when adding a pool, because
    /// reordering the cases changes nothing.
    /// </summary>
    public static FastPool GetPool(Enemy.Type enemyType)
    {
        switch (enemyType)
        {
            case Enemy.Type.None:
                return null;
            case Enemy.Type.Grunt:
                if (Instance.Pools.ContainsKey(1)) return Instance.Pools[1];
                break;
            case Enemy.Type.DynamiteGrunt:
                if (Instance.Pools.ContainsKey(4)) return Instance.Pools[4];
                break;
            case Enemy.Type.ArmoredGrunt:
                if (Instance.Pools.ContainsKey(2)) return Instance.Pools[2];
                break;
            case Enemy.Type.Cyclops:
                if (Instance.Pools.ContainsKey(3)) return Instance.Pools[3];
                break;
            case Enemy.Type.Mage:
                if (Instance.Pools.ContainsKey(5)) return Instance.Pools[5];
                break;
            case Enemy.Type.Charger:
                if (Instance.Pools.ContainsKey(6)) return Instance.Pools[6];
                break;
            case Enemy.Type.GhostMage:
                if (Instance.Pools.ContainsKey(7)) return Instance.Pools[7];
                break;
            default:
                break;
        }

        throw new UnityException("No EnemyPool exists for type " + enemyType);
    }
}
