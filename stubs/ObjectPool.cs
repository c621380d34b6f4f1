// Stand-in for the object-pool extensions the game uses (CreatePool, Spawn, Recycle on components).
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
    static readonly Dictionary<Component, List<Component>> pools = new Dictionary<Component, List<Component>>();
    static readonly Dictionary<Component, Component> spawned = new Dictionary<Component, Component>();

    static List<Component> Pool(Component prefab)
    {
        if (!pools.TryGetValue(prefab, out List<Component> pool))
            pools[prefab] = pool = new List<Component>();
        pool.RemoveAll(o => !o);
        return pool;
    }

    public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
    {
        List<Component> pool = Pool(prefab);
        while (pool.Count < initialPoolSize)
        {
            T obj = Object.Instantiate(prefab);
            obj.gameObject.SetActive(false);
            pool.Add(obj);
        }
    }

    public static T Spawn<T>(this T prefab) where T : Component
    {
        List<Component> pool = Pool(prefab);
        T obj;
        if (pool.Count > 0)
        {
            obj = (T)pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            obj.transform.SetParent(null);
            obj.gameObject.SetActive(true);
        }
        else
            obj = Object.Instantiate(prefab);
        spawned[obj] = prefab;
        return obj;
    }

    public static void Recycle<T>(this T obj) where T : Component
    {
        if (spawned.Remove(obj, out Component prefab))
        {
            obj.gameObject.SetActive(false);
            Pool(prefab).Add(obj);
        }
        else
            Object.Destroy(obj.gameObject);
    }
}
