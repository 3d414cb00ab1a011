/*
 * Holds global quality switches reached through the static instance, all turned on in Awake. It
 * reapplies them every frame: target frame rate, quality level 1 or 0 by Shadows, and the active
 * state of both object lists.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	public static QualityManager instance { get; private set; }
	public bool Shadows { get; set; }
	public bool Particles { get; set; }
	public bool Scene3D { get; set; }
	public int TargetFrameRate = 30;

	[SerializeField]
	private GameObject[] _particleToggle;
	[SerializeField]
	private GameObject[] _scene3DToggle;


	void Awake()
	{
		instance = this;
		Particles = true;
		Shadows = true;
		Scene3D = true;
	}

	void Update()
	{
		Application.targetFrameRate = TargetFrameRate;

		if (Shadows)
		{
			QualitySettings.SetQualityLevel(1);
		}
		else
		{
			QualitySettings.SetQualityLevel(0);
		}

		foreach(GameObject obj in _particleToggle)
		{
			obj.SetActive(Particles);
		}

		foreach(GameObject obj in _scene3DToggle)
		{
			obj.SetActive(Scene3D);
		}
	}
}
