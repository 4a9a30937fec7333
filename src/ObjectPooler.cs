/*
 * Keeps prebuilt inactive copies of prefabs and hands them out by tag. Start instantiates each
 * entry's amount and deactivates them. GetPooledObject returns the first inactive object with the
 * tag, so callers activate it themselves. Anything deactivated returns to use without further
 * bookkeeping. When none is free, an expandable entry gets a new inactive copy. Otherwise the
 * result is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPooler : MonoBehaviour
{
    public static ObjectPooler SharedInstance;

    public List<ObjectPoolItem> itemsToPool;
    public List<GameObject> pooledObjects;

    void Awake()
    {
        SharedInstance = this;
    }

    void Start()
    {
        // Built in Start, so callers must not ask for objects before this runs.
        pooledObjects = new List<GameObject>();
        foreach (ObjectPoolItem item in itemsToPool)
        {
            for (int i = 0; i < item.amountToPool; i++)
            {
                GameObject obj = Instantiate(item.objectToPool);
                obj.SetActive(false);
                pooledObjects.Add(obj);
            }
        }
    }

    public GameObject GetPooledObject(string tag)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // Linear scan. activeInHierarchy also treats objects under an inactive parent as busy.
            if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].tag == tag)
            {
                return pooledObjects[i];
            }
        }
        foreach (ObjectPoolItem item in itemsToPool)
        {
            if (item.objectToPool.tag == tag)
            {
                // Grows by one copy per request. The copy is returned inactive, like reused ones.
                if (item.shouldExpand)
                {
                    GameObject obj = Instantiate(item.objectToPool);
                    obj.SetActive(false);
                    pooledObjects.Add(obj);
                    return obj;
                }
            }
        }
        return null;
    }
}
