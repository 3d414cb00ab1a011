using System;
using UnityEngine;

/// <summary>
/// Small helpers used across the game as extension methods.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Invokes the action unless it is null.
    /// </summary>
    public static void SafeInvoke(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    /// <summary>
    /// Destroys the object unless it is already gone.
    /// </summary>
    public static void SafeDestroy(this GameObject go)
    {
        if (go)
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>
    /// The object's path in the hierarchy, e.g. "Root/Child/Leaf".
    /// </summary>
    public static string LongName(this GameObject go)
    {
        string name = go.name;
        for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
        {
            name = parent.name + "/" + name;
        }
        return name;
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (!component)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    /// <summary>
    /// Clones the prefab at the given world pose as a child of this object.
    /// </summary>
    public static T SpawnAsChild<T>(this GameObject parent, T prefab, Vector3 position, Quaternion rotation) where T : Component
    {
        T spawned = (T)UnityEngine.Object.Instantiate(prefab, position, rotation);
        spawned.transform.SetParent(parent.transform, true);
        return spawned;
    }

    public static void ParentTo(this Component component, Transform parent, bool worldPositionStays)
    {
        component.transform.SetParent(parent, worldPositionStays);
    }

    public static Vector2 XY(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }

    public static T PickRandom<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Fisher–Yates shuffle in place with System.Random, so the same seed gives the same order on
    /// every machine.
    /// </summary>
    public static void Shuffle<T>(this T[] array, int seed)
    {
        System.Random random = new System.Random(seed);
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T swap = array[i];
            array[i] = array[j];
            array[j] = swap;
        }
    }

    public static int Clamp(this int value, int min, int max)
    {
        return value < min ? min : (value > max ? max : value);
    }
}
