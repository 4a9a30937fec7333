/*
 * Pool settings: the prefab to copy, the starting count, and whether the pool may grow.
 */
using UnityEngine;

[System.Serializable]
public class ObjectPoolItem
{
    public GameObject objectToPool;
    public int amountToPool;
    public bool shouldExpand;
}
