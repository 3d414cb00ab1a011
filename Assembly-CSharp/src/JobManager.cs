using UnityEngine;

public class JobManager : MonoBehaviour {
	private static JobManager _instance = null;

	/// <summary>
	/// Lazily finds a JobManager in the scene or creates one, so there is at most one per lookup.
	/// </summary>
	public static JobManager instance{
		get{
			if(!_instance){
				// check if an JobManager is already available in the scene graph
				_instance = FindObjectOfType(typeof(JobManager)) as JobManager;

				// nope, create a new one
				if(!_instance)
				{
					GameObject obj = new GameObject("JobManager");
					_instance = obj.AddComponent<JobManager>();
				}
			}
			return _instance;
		}
	}

	void OnApplicationQuit(){
		// Clearing on quit stops the getter from returning a component that is being destroyed.
		_instance = null;
	}

}
