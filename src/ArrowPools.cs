/*
 * Keeps one scene-wide pool manager for arrows and maps each arrow type to a fixed key in the
 * inherited Pools dictionary. SetInstance lets the first instance claim the static Instance and
 * creates the collider-to-IHittable lookup; any later copy destroys its own GameObject. GetPool
 * returns null for None and throws when a type's key has no pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArrowPools : FastPoolManager
{
    public static ArrowPools Instance { get; private set; }

    public Dictionary<Collider, IHittable> iHittableColliders { get; private set; }

    protected override bool SetInstance()
    {
        if(Instance == null)
        {
            Instance = this;
            iHittableColliders = new Dictionary<Collider, IHittable>();
            return true;
        }
        
        Destroy(gameObject);
        return false;
    }

    /// <summary>
    /// Keys 0 to 4 follow the case order, so Frost reads Pools[4]. Instance must already be set,
    /// and any value outside the listed cases falls through to the throw.
    /// </summary>
    public static FastPool GetPool(Arrow.Type arrowType)
    {
        switch (arrowType)
        {
            case Arrow.Type.None:
                return null;
            case Arrow.Type.Standard:
                if (Instance.Pools.ContainsKey(0)) return Instance.Pools[0];
                break;
            case Arrow.Type.Lightning:
                if (Instance.Pools.ContainsKey(1)) return Instance.Pools[1];
                break;
            case Arrow.Type.Explosive:
                if (Instance.Pools.ContainsKey(2)) return Instance.Pools[2];
                break;
            case Arrow.Type.Fungi:
                if (Instance.Pools.ContainsKey(3)) return Instance.Pools[3];
                break;
            case Arrow.Type.Frost:
                if (Instance.Pools.ContainsKey(4)) return Instance.Pools[4];
                break;
            default:
                break;
        }

        throw new UnityException("No ArrowPool exists for type " + arrowType);
    }
}
