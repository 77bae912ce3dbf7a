/*
 * Named object pool keyed by prefab: Get reuses a disabled instance from that prefab's stack or
 * instantiates a new one, and Put disables an instance and pushes it back. Three collections stay
 * in step: the pools, the instance-to-prefab map and the set of idle instances.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class InstancesCache
{
    private readonly string _name;
    private readonly Dictionary<Cacheable, Stack<Cacheable>> _pools = new Dictionary<Cacheable, Stack<Cacheable>>();
    private readonly Dictionary<Cacheable, Cacheable> _prefabs = new Dictionary<Cacheable, Cacheable>();
    /// <summary>
    /// Idle instances; this set stops a second Put of the same object and answers IsCached.
    /// </summary>
    private readonly HashSet<Cacheable> _cached = new HashSet<Cacheable>();

    public InstancesCache(string name)
    {
        _name = name;
    }

    public T Get<T>(Cacheable prefab) where T : Cacheable
    {
        Cacheable instance = null;
        Stack<Cacheable> pool;
        if (_pools.TryGetValue(prefab, out pool))
        {
            while (instance == null && pool.Count > 0)
            {
                var cached = pool.Pop();
                _cached.Remove(cached);
                // Destroyed objects compare equal to null in Unity; they are dropped and the next
                // one is tried.
                if (cached == null)
                {
                    _prefabs.Remove(cached);
                    continue;
                }
                instance = cached;
            }
        }

        if (instance == null)
        {
            RemoveDestroyed();
            instance = (Cacheable)Object.Instantiate(prefab);
            instance.name = prefab.name;
            // Both paths hand out a disabled instance, and the caller enables it.
            instance.Enabled = false;
            _prefabs[instance] = prefab;
        }

        return (T)instance;
    }

    public void Put(Cacheable instance)
    {
        if (instance == null || _cached.Contains(instance))
        {
            return;
        }

        instance.Enabled = false;

        Cacheable prefab;
        if (!_prefabs.TryGetValue(instance, out prefab))
        {
            // An instance this cache did not create becomes its own prefab, so only a Get with
            // that object as the prefab can reuse it.
            prefab = instance;
            _prefabs[instance] = prefab;
        }

        Stack<Cacheable> pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<Cacheable>();
            _pools[prefab] = pool;
        }
        pool.Push(instance);
        _cached.Add(instance);
    }

    public bool IsCached(Cacheable instance)
    {
        return _cached.Contains(instance);
    }

    private void RemoveDestroyed()
    {
        var destroyed = new List<Cacheable>();
        foreach (var pair in _prefabs)
        {
            // Entries whose instance or prefab was destroyed are gathered first, because the
            // dictionary cannot change while it is being enumerated.
            if (pair.Key == null || pair.Value == null)
            {
                destroyed.Add(pair.Key);
            }
        }
        foreach (var instance in destroyed)
        {
            Cacheable prefab = _prefabs[instance];
            _prefabs.Remove(instance);
            _cached.Remove(instance);
            if (prefab == null)
            {
                _pools.Remove(prefab);
            }
        }
    }
}
