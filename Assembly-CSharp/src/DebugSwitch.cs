/*
 * Shows the Canvas on this object or its children in debug builds only.
 */
using UnityEngine;

public class DebugSwitch : MonoBehaviour
{
    private void Start()
    {
        if( UnityEngine.Debug.isDebugBuild )
            GetComponentInChildren<Canvas>().enabled = true;
    }
}
