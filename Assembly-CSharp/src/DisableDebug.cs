using UnityEngine;

public class DisableDebug : MonoBehaviour
{
	public DisableDebug()
	{}

	protected void Awake()
	{
		// Destroy the debug go if this is NOT a debug build, otherwise make sure its children are active.
		if( !Debug.isDebugBuild)
		{
			// Destroying the object also removes all its children, so none of the debug objects
			// survive in a release build.
			Destroy(gameObject);
			return;
		}
		else
		{
			foreach(Transform child in transform)
			{
				var childGO = child.gameObject;
				// A child that is already active is logged so it can be spotted, then activated
				// like the others.
				if(childGO.activeSelf)
					Debug.LogWarning("Debug GO \"" + childGO.LongName() + "\" is active");

				childGO.SetActive(true);
			}
		}
	}
}
