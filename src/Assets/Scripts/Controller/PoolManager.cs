using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    [Header("Prefab (pool name = prefab name)")]
    public GameObject[] arrPrefab;

    private Dictionary<string, GameObject> dicPrefab;
    private Dictionary<string, List<Transform>> dicPool;
    private int createdCount;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        dicPrefab = new Dictionary<string, GameObject>();
        dicPool = new Dictionary<string, List<Transform>>();

        for (int i = 0; i < arrPrefab.Length; ++i)
        {
            dicPrefab[arrPrefab[i].name] = arrPrefab[i];
            dicPool[arrPrefab[i].name] = new List<Transform>();
        }
    }

    public Transform ActivateObject(string poolName)
    {
        return ActivateObject(poolName, transform);
    }

    public Transform ActivateObject(string poolName, Vector3 position)
    {
        return ActivateObject(poolName, position, transform);
    }

    public Transform ActivateObject(string poolName, Vector3 position, Transform parent)
    {
        Transform ts = GetObject(poolName, parent);
        if (ts == null) return null;

        ts.position = position;
        ts.gameObject.SetActive(true);

        return ts;
    }

    public Transform ActivateObject(string poolName, Transform parent)
    {
        Transform ts = GetObject(poolName, parent);
        if (ts == null) return null;

        ts.gameObject.SetActive(true);

        return ts;
    }

    public void DeactivateObject(string poolName, string objName)
    {
        List<Transform> listPool;
        if (!dicPool.TryGetValue(poolName, out listPool)) return;

        for (int i = 0; i < listPool.Count; ++i)
        {
            if (listPool[i] != null && listPool[i].name == objName)
            {
                listPool[i].gameObject.SetActive(false);
                listPool[i].SetParent(transform);
                return;
            }
        }
    }

    // an inactive instance of the pool (a new one when every instance is in use), moved under parent
    Transform GetObject(string poolName, Transform parent)
    {
        List<Transform> listPool;
        if (!dicPool.TryGetValue(poolName, out listPool)) return null;

        listPool.RemoveAll(ts => ts == null);

        Transform obj = null;
        for (int i = 0; i < listPool.Count; ++i)
        {
            if (!listPool[i].gameObject.activeSelf)
            {
                obj = listPool[i];
                break;
            }
        }

        if (obj == null)
        {
            GameObject go = Instantiate(dicPrefab[poolName], transform);
            go.name = string.Format("{0}[{1}]", poolName, createdCount++);

            obj = go.transform;
            listPool.Add(obj);
        }

        obj.SetParent(parent);

        return obj;
    }
}
