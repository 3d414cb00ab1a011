/*
 * Each frame, switches this particle system's emission to QualityManager's Particles flag.
 */
using UnityEngine;

public class ParticleQuality : MonoBehaviour
{
	ParticleSystem ps;

	void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if (ps)
		{
			ps.enableEmission = QualityManager.instance.Particles;
		}
	}
}
