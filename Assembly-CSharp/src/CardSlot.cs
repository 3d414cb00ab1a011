using UnityEngine;

public class CardSlot : MonoBehaviour 
{

	[SerializeField] private ParticleSystem _dustCloud;     // The dust cloud to instantiate

	void Start() 
	{
		// Reuses the prefab's own local rotation so the new cloud keeps the orientation set up on
		// the prefab.
		var particleStartRotation = _dustCloud.GetComponent<Transform>().localRotation;  // We need to rotate the particle so it's laying down
		var thisCloud = Instantiate(_dustCloud, transform.position, particleStartRotation) as ParticleSystem; // Make a new dust cloud particle
		// Once parented, DoDealEffect on a child card can find this cloud through its parent's
		// GetComponentInChildren.
		thisCloud.transform.parent = transform;     // Parent it to this object so we can play it later
	}
}
