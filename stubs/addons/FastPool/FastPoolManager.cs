// Stands in for Fast Pool's FastPoolManager: a component holding pools by id. The game derives
// ArrowPools, EffectPools and EnemyPools from it, each keeping the one instance that SetInstance
// accepts. Awake (after SetInstance) makes Pools from `pools`; Start clones each pool's preload and
// then sets Initialized, which stays true until the last manager set up is destroyed (scene change).
// Host: fill `pools` (new FastPool(id, prefab, preload)) while the manager's object is inactive, as a
// scene holds them, then activate it.
using System.Collections.Generic;
using UnityEngine;

public class FastPoolManager : MonoBehaviour
{
    private static int s_ManagersSetUp;

    /// <summary>True once a manager has set up and preloaded its pools.</summary>
    public static bool Initialized { get; private set; }

    /// <summary>The pools as the scene lists them (inspector list).</summary>
    public List<FastPool> pools = new List<FastPool>();

    public Dictionary<int, FastPool> Pools { get; private set; } = new Dictionary<int, FastPool>();

    private bool m_SetUp;

    /// <summary>Whether this manager is the one to use; false when it gives way to another.</summary>
    protected virtual bool SetInstance()
    {
        return true;
    }

    protected virtual void Awake()
    {
        if (!SetInstance())
            return;
        foreach (FastPool pool in pools)
        {
            pool.Init(transform);
            Pools[pool.id] = pool;
        }
        m_SetUp = true;
        s_ManagersSetUp++;
    }

    protected virtual void Start()
    {
        if (!m_SetUp)
            return;
        foreach (FastPool pool in pools)
            pool.Preload();
        Initialized = true;
    }

    protected virtual void OnDestroy()
    {
        if (!m_SetUp)
            return;
        m_SetUp = false;
        s_ManagersSetUp--;
        if (s_ManagersSetUp == 0)
            Initialized = false;
    }
}
