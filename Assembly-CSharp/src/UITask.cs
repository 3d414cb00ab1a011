using Engine.Properties;
using UnityEngine;

/// <summary>
/// Component with no behaviour yet.
/// </summary>
public class UITask : MonoBehaviour
{
    public UITask()
    {
    }

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
    }
}
