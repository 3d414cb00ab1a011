/*
 * Deactivates each listed GameObject when this component awakes, skipping null or destroyed
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoDisableOnAwake : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> _gameObjects;

    void Awake()
    {
        foreach (var go in _gameObjects)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }
}
