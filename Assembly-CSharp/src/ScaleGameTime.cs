using UnityEngine;

/// <summary>
/// Writes TimeScale into the global time scale every frame, overriding changes made elsewhere.
/// </summary>
public class ScaleGameTime : MonoBehaviour {

    public float TimeScale = 1f;
	 
	// Update is called once per frame
	void Update () 
	{
        Time.timeScale = TimeScale;
	}
}
