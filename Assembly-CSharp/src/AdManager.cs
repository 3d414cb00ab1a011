/*
 * Initializes UnityAdsHelper when this component starts in a scene.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    void Start()
    {
        UnityAdsHelper.Initialize();
    }
}
