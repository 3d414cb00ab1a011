/*
 * Component storing a scene name and path hidden from the Inspector.
 */
using Engine.Properties;
using UnityEngine;

public class SceneReference : MonoBehaviour
{
    [HideInInspector]
    public string SceneName;
    [HideInInspector]
    public string ScenePath;

    void OnEnable()
    {
    }
}
