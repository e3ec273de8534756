// Stands in for Fast Pool's FastPool: one prefab and its instances, free ones (inactive, under the
// manager) reused before the prefab is cloned again with Object.Instantiate. Taking an instance
// activates it and then notifies it (OnFastInstantiate); giving it back notifies it (OnFastDestroy)
// and then deactivates it. Host: see FastPoolManager.pools.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FastPool
{
    /// <summary>The key of this pool in FastPoolManager.Pools.</summary>
    public int id;
    public GameObject sourcePrefab;
    /// <summary>Instances cloned and set aside when the manager starts.</summary>
    public int preloadCount;

    private List<GameObject> m_Free = new List<GameObject>();
    private List<GameObject> m_Used = new List<GameObject>();
    private Transform m_Holder;

    public FastPool()
    {
    }

    public FastPool(int id, GameObject sourcePrefab, int preloadCount = 0)
    {
        this.id = id;
        this.sourcePrefab = sourcePrefab;
        this.preloadCount = preloadCount;
    }

    internal void Init(Transform holder)
    {
        m_Holder = holder;
    }

    internal void Preload()
    {
        while (m_Free.Count + m_Used.Count < preloadCount)
            m_Free.Add(Clone());
    }

    public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject instance = Take();
        instance.transform.SetParent(parent);
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        Release(instance, true, true);
        return instance;
    }

    public T FastInstantiate<T>(Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
    {
        return FastInstantiate(position, rotation, parent).GetComponent<T>();
    }

    /// <summary>At the prefab's own position and rotation.</summary>
    public T FastInstantiate<T>(Transform parent = null) where T : Component
    {
        return FastInstantiate(sourcePrefab.transform.position, sourcePrefab.transform.rotation, parent).GetComponent<T>();
    }

    /// <summary>
    /// An instance left where it lies. activate false leaves it inactive for the caller to place and
    /// activate (BowBase does so through Arrow.InitArrow); notify false skips OnFastInstantiate.
    /// </summary>
    public T FastInstantiate<T>(bool activate, bool notify) where T : Component
    {
        GameObject instance = Take();
        instance.transform.SetParent(null);
        Release(instance, activate, notify);
        return instance.GetComponent<T>();
    }

    /// <summary>Gives an instance of this pool back; anything else is destroyed.</summary>
    public void FastDestroy(GameObject instance)
    {
        if (!m_Used.Remove(instance))
        {
            Object.Destroy(instance);
            return;
        }
        Notify(instance, false);
        instance.SetActive(false);
        instance.transform.SetParent(m_Holder);
        m_Free.Add(instance);
    }

    /// <summary>Gives back every instance in use.</summary>
    public void FastDestroyAll()
    {
        foreach (GameObject instance in m_Used.ToArray())
        {
            if (instance != null)
                FastDestroy(instance);
        }
        m_Used.RemoveAll(instance => instance == null);
    }

    private GameObject Take()
    {
        m_Free.RemoveAll(instance => instance == null);     // destroyed behind the pool's back
        m_Used.RemoveAll(instance => instance == null);
        GameObject taken;
        if (m_Free.Count > 0)
        {
            taken = m_Free[m_Free.Count - 1];
            m_Free.RemoveAt(m_Free.Count - 1);
        }
        else
            taken = Clone();
        m_Used.Add(taken);
        return taken;
    }

    private void Release(GameObject instance, bool activate, bool notify)
    {
        if (activate)
            instance.SetActive(true);
        if (notify)
            Notify(instance, true);
    }

    private GameObject Clone()
    {
        GameObject clone = Object.Instantiate(sourcePrefab);
        clone.SetActive(false);
        clone.transform.SetParent(m_Holder);
        return clone;
    }

    /// <summary>Calls IFastPoolItem on the instance's own components.</summary>
    private void Notify(GameObject instance, bool instantiated)
    {
        foreach (IFastPoolItem item in instance.GetComponentsInChildren<IFastPoolItem>(true))
        {
            if (((Component)item).gameObject != instance)
                continue;
            if (instantiated) item.OnFastInstantiate(); else item.OnFastDestroy();
        }
    }
}
