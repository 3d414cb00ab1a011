using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Displays the current frames per second in the attached Text
/// </summary>
public class FpsCounter : MonoBehaviour 
{
	
	private int frameCount;
	private float dt;
	private float fps;
	private Text counterText;
	/// <summary>
	/// Number of times per second the readout is recalculated; 4 gives a window of 0.25 s.
	/// </summary>
	private float updateRate = 4.0f;
	
	/// <summary>
	/// Get the Text component attached
	/// </summary>
	void Start() 
	{
		counterText = GetComponent<Text>();
	}
	
	/// <summary>
	/// Calculate the FPS
	/// </summary>
	void Update() 
	{
		frameCount++;
		dt += Time.deltaTime;

        // Averages over the window rather than using a single frame's deltaTime, so the readout
        // stays steady. For example, 15 frames in 0.26 s gives about 57 FPS.
        if (dt > 1.0f / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            // Zeroed with the frame count, so each window's time matches the frames counted in it.
            dt = 0f;
        }
			
			// The text is written every frame, but the value only changes once per window.
			if(counterText) 
				counterText.text=(int)fps + " FPS";
	}
}
