/*
 * Helpers used across the game: delayed actions run as coroutines on a MonoBehaviour, random picks
 * from sequences, and searches for descendants by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Extensions
{
    public static Coroutine DelayedStart(this MonoBehaviour behaviour, Action action, float delay)
    {
        // WaitForSeconds follows scaled time, so this delay stalls while Time.timeScale is 0.
        return behaviour.StartCoroutine(DelayedCoroutine(action, new WaitForSeconds(delay)));
    }

    public static Coroutine DelayedStart(this MonoBehaviour behaviour, Action action, YieldInstruction instruction)
    {
        return behaviour.StartCoroutine(DelayedCoroutine(action, instruction));
    }

    public static Coroutine DelayedStartPause(this MonoBehaviour behaviour, Action action, float delay)
    {
        return behaviour.StartCoroutine(DelayedPauseCoroutine(action, delay));
    }

    private static IEnumerator DelayedCoroutine(Action action, YieldInstruction instruction)
    {
        yield return instruction;
        action();
    }

    /// <summary>
    /// Counts real time since startup, so the action still fires while Time.timeScale is 0.
    /// </summary>
    private static IEnumerator DelayedPauseCoroutine(Action action, float delay)
    {
        var finishTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < finishTime)
        {
            yield return null;
        }
        action();
    }

    public static T Build<T>(this FX prefab) where T : FX
    {
        // Casts the prefab to T first; a prefab of another FX type throws InvalidCastException.
        return FX.Build((T)prefab);
    }

    public static T GetRandomItem<T>(this IEnumerable<T> source)
    {
        // Lists are indexed directly, and any other sequence is copied once. An empty source
        // returns default(T), which is null for reference types.
        var list = source as IList<T> ?? source.ToList();
        if (list.Count == 0)
        {
            return default(T);
        }
        // The integer Random.Range excludes its maximum, so the index stays in 0..Count-1.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static IEnumerable<T> GetRandomItems<T>(this IEnumerable<T> source, int count)
    {
        var items = source.ToList();
        var result = new List<T>();
        // Each pick is removed, so no item repeats; fewer than count come back when the source is
        // short, and none when count is 0 or less.
        while (result.Count < count && items.Count > 0)
        {
            var index = UnityEngine.Random.Range(0, items.Count);
            result.Add(items[index]);
            items.RemoveAt(index);
        }
        return result;
    }

    public static Transform FindChildRecursively(this Transform transform, string name)
    {
        // Immediate children are checked before any subtree, so a direct child beats a deeper
        // namesake; otherwise the subtrees are searched in order, and null means no match. The
        // transform itself is never compared.
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            var found = transform.GetChild(i).FindChildRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static IEnumerable<Transform> FindChildsRecursively(this Transform transform, string name)
    {
        var result = new List<Transform>();
        CollectChilds(transform, name, result);
        return result;
    }

    private static void CollectChilds(Transform transform, string name, List<Transform> result)
    {
        // Depth-first and pre-order: each matching child is added before its own descendants.
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.name == name)
            {
                result.Add(child);
            }
            CollectChilds(child, name, result);
        }
    }
}
