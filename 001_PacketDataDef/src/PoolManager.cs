using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools small scene objects (shadows, minimap icons, name cards) by prefab name. Spawn hands out a
/// despawned copy when one waits, and a new copy of the prefab otherwise; Despawn deactivates the
/// object and keeps it under BaseTransform for the next Spawn of that name. The prefabs come from
/// m_Prefabs, or else from Resources under PrefabPath. The first instance becomes IGlobal.PoolMgr.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public const string PrefabPath = "Prefabs/Pool/";

    public GameObject[] m_Prefabs;

    private Dictionary<string, Stack<GameObject>> m_Pools = new Dictionary<string, Stack<GameObject>>();
    private Dictionary<GameObject, string> m_Spawned = new Dictionary<GameObject, string>();

    public Transform BaseTransform
    {
        get { return transform; }
    }

    private void Awake()
    {
        if (IGlobal.PoolMgr == null)
            IGlobal.PoolMgr = this;
    }

    private void OnDestroy()
    {
        if (IGlobal.PoolMgr == this)
            IGlobal.PoolMgr = null;
    }

    /// <summary>
    /// Returns an active object of the named prefab, or null when no such prefab exists.
    /// </summary>
    public GameObject Spawn(string Name)
    {
        GameObject Go = null;
        Stack<GameObject> Pool;
        if (m_Pools.TryGetValue(Name, out Pool))
        {
            while (Go == null && Pool.Count > 0)
                Go = Pool.Pop();
        }

        if (Go == null)
        {
            GameObject Prefab = FindPrefab(Name);
            if (Prefab == null)
            {
                Debug.LogWarning("PoolManager.Spawn: no prefab " + Name);
                return null;
            }
            Go = Object.Instantiate(Prefab) as GameObject;
            Go.name = Name;
        }

        m_Spawned[Go] = Name;
        Go.SetActive(true);
        return Go;
    }

    /// <summary>
    /// Deactivates the object and keeps it for reuse under the name it was spawned with (an object
    /// this pool did not spawn is kept under its own name).
    /// </summary>
    public void Despawn(GameObject Go)
    {
        if (Go == null)
            return;

        string Name;
        if (m_Spawned.TryGetValue(Go, out Name))
            m_Spawned.Remove(Go);
        else
            Name = Go.name;

        Stack<GameObject> Pool;
        if (!m_Pools.TryGetValue(Name, out Pool))
        {
            Pool = new Stack<GameObject>();
            m_Pools.Add(Name, Pool);
        }
        if (Pool.Contains(Go))
            return;

        Go.SetActive(false);
        Go.transform.parent = BaseTransform;
        Pool.Push(Go);
    }

    private GameObject FindPrefab(string Name)
    {
        if (m_Prefabs != null)
        {
            for (int i = 0; i < m_Prefabs.Length; ++i)
            {
                if (m_Prefabs[i] != null && m_Prefabs[i].name == Name)
                    return m_Prefabs[i];
            }
        }
        return Resources.Load(PrefabPath + Name) as GameObject;
    }
}
