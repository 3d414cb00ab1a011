using Engine.Properties;
using UnityEngine;

/// <summary>
/// Component with no behaviour yet.
/// </summary>
public class UIProcessor : MonoBehaviour
{
    public UIProcessor()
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
