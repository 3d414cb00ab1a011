/*
 * Holds object pools and finds one by prefab name, ignoring case. The GameObject and Transform
 * indexers look up by the object's name, and Reset clears every pool.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class PrefabPoolCollection : MonoBehaviour
{
    public List<GameObjectPool> Entries = new List<GameObjectPool>();

    public GameObjectPool this[string prefabName]
    {
        get
        {
            // Find returns the first match in list order, or the type's default when none matches.
            var found = Entries.Find(x => string.Compare(x.PrefabName, prefabName, StringComparison.OrdinalIgnoreCase) == 0);
            return found;
        }
    }

    public GameObjectPool this[GameObject prefab]
    {
        get
        {
            return this[prefab.name];
        }
    }

    public GameObjectPool this[Transform prefabTm]
    {
        get
        {
            return this[prefabTm.gameObject.name];
        }
    }

    public void Reset()
    {
        foreach (var pool in Entries)
        {
            pool.Clear();
        }
    }
}
