/*
 * In the editor outside play mode, captures the local position, rotation and scale when the
 * component is enabled, then writes the checked ones back every frame so the transform cannot be
 * moved.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ConstrainInEditMode : MonoBehaviour {

	private Vector3 m_constrainedPosition;
	private Quaternion m_constrainedRotation;
	private Vector3 m_constrainedScale;

	public bool Position = true;
	public bool Rotation = true;
	public bool Scale = true;

	void Update () {
		// Does nothing in play mode or in a build, where the transform moves freely.
		if ( Application.isEditor && !Application.isPlaying ) {
			if ( Position )
				transform.localPosition = m_constrainedPosition;
			if ( Rotation )
				transform.localRotation = m_constrainedRotation;
			if ( Scale ) 
				transform.localScale = m_constrainedScale;
		}
	}

	void OnEnable () {
		if ( Application.isEditor && !Application.isPlaying ) {
			if ( Position )
				m_constrainedPosition = transform.localPosition;
			if ( Rotation )
				m_constrainedRotation = transform.localRotation;
			if ( Scale ) 
				m_constrainedScale = transform.localScale;
		}
	
	}
}
