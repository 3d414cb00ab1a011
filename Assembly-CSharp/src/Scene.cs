/*
 * Marker component for a loaded scene that names it, lists its root objects and handles unloading.
 * Unload runs the OnUnloading hook, destroys the listed roots, raises Unloaded, then destroys its
 * own GameObject. The static finders search every Scene instance by name or path;
 * FindObjectsOfTypeAll also returns inactive objects and assets, and the first match wins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[ExecuteInEditMode]
public class Scene : MonoBehaviour
{
    public string SceneName;
    public string ScenePath;
    public List<GameObject> RootGOs = new List<GameObject>();

    public event Action<Scene> Unloaded;

    [ExposedMethod("Unload")]
    public string DebugUnload = "Unload";

    public virtual void OnLoaded()
    {
    }

    public virtual void OnUnloaded()
    {
    }

    public void DestroyContents()
    {
        // Skips null entries and its own GameObject, which Unload destroys last, after listeners
        // have run.
        foreach (var go in RootGOs.Where(o => o != null && o != gameObject))
        {
            go.SafeDestroy();
        }
        Debug.Log(string.Format("Scene Contents for {0} Destroyed.", this.SceneName));
    }

    public void Unload()
    {
        OnUnloading();

        DestroyContents();

        // Raised after the contents are gone but while this component still exists, so listeners
        // can read SceneName.
        if (Unloaded != null)
        {
            Unloaded(this);
        }
        gameObject.SafeDestroy();
    }

    protected virtual void OnUnloading()
    {
    }

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public static Scene FindMarkerByScenePath(string scenePath)
    {
        object[] objects = Resources.FindObjectsOfTypeAll(typeof(Scene));

        return objects != null ? objects.OfType<Scene>().FirstOrDefault(o => o.ScenePath == scenePath) : null;
    }

    public static Scene FindMarker(string sceneName)
    {
        object[] objects = Resources.FindObjectsOfTypeAll(typeof(Scene));

        return objects != null ? objects.OfType<Scene>().FirstOrDefault(o => o.SceneName == sceneName) : null;
    }
}
