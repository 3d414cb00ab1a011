/*
 * Copies its Text property into a UI label every frame. Opacity always reads 0.7 and ignores
 * writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugConsoleOutputPanel : MonoBehaviour
{
	public	Text	Label;

	public	float Opacity
	{
		get	{ return 0.7f; }
		set	{ }
	}
	
	public	string Text {get; set;}

	void Update()
	{
		Label.text = Text;
	}
}
