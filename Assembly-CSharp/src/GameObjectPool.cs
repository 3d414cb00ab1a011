using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The instances of one prefab kept for reuse, named after the prefab.
/// </summary>
[Serializable]
public class GameObjectPool
{
    public GameObject Prefab;
    public List<GameObject> Instances = new List<GameObject>();

    public string PrefabName
    {
        get { return Prefab ? Prefab.name : string.Empty; }
    }

    /// <summary>
    /// Destroys every pooled instance.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject instance in Instances)
        {
            instance.SafeDestroy();
        }
        Instances.Clear();
    }
}
