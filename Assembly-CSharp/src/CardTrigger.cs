using UnityEngine;

public class CardTrigger : MonoBehaviour 
{
	/// <summary>
	/// Every handler checks _hc, so a trigger with no HandCard assigned ignores input.
	/// </summary>
	[SerializeField] private HandCard _hc;		// Cached HandCard

	/// <summary>
	/// Called by Unity when the mouse clicks the object
	/// </summary>
	private void OnMouseDown() 
	{
		// HandCard decides itself whether the press counts, checking ownership, face-up state and
		// whether it is already pressed.
		if(_hc) _hc.CardDown();
	}

	/// <summary>
	/// Called by Unity when the mouse is release on this button
	/// </summary>
	private void OnMouseUpAsButton() 
	{
		// Unity raises this only when the release happens over the same collider, so only this
		// path reports a chosen card.
		if(_hc) _hc.CardUpBtn();
	}

	/// <summary>
	/// Called by Unity when the player moves the mouse away after clicking
	/// </summary>
	private void OnMouseExit() 
	{
		// Ends the press without reporting a card. It may also fire after a completed tap;
		// HandCard ignores it once _mouseDown is false.
		if(_hc) _hc.CardUp();
	}
}
