using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps copies of a prefab hidden under one object and hands them out active; a pool that is not of
/// fixed size grows by growSize copies when it runs out.
/// </summary>
public class ObjectPool
{
    GameObject prefab;
    GameObject root;
    bool fixedSize;
    int growSize;
    Stack<GameObject> free = new Stack<GameObject>();

    public ObjectPool(GameObject prefab, int size, bool fixedSize = false, int growSize = 1, bool dontDestroyOnLoad = false)
    {
        this.prefab = prefab;
        this.fixedSize = fixedSize;
        this.growSize = growSize;
        root = new GameObject(prefab.name + "Pool");
        if (dontDestroyOnLoad)
            Object.DontDestroyOnLoad(root);
        Grow(size);
    }

    void Grow(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = Object.Instantiate(prefab);
            Recycle(go);
        }
    }

    public GameObject Retrive()
    {
        if (free.Count == 0 && !fixedSize)
            Grow(growSize);
        if (free.Count == 0)
            return null;
        GameObject go = free.Pop();
        go.SetActive(true);
        return go;
    }

    public void Recycle(GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(root.transform, false);
        free.Push(go);
    }
}
