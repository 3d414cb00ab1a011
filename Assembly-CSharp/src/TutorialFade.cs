/*
 * Drives a tutorial overlay made of a black fade Image with adjustable alpha and a clear-mask
 * RectTransform. The Type setter moves and resizes that mask to one of several fixed hole layouts.
 * The layouts sit in two static dictionaries keyed by HoleType, filled once in the static
 * constructor. Initialize resets to no hole and a fully transparent fade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialFade : MonoBehaviour
{
	public enum HoleType
	{
		None,
		ReadyUp,
		PlayerHand,
		Card1,
		Card2,
		Card3,
		Card2and3,
		Whole,
		ResultHand
	}

	[SerializeField]
	private RectTransform _clearMask;
	[SerializeField]
	private Image _fade;
	private static readonly Dictionary<HoleType, Vector2> _holePositions;
	private static readonly Dictionary<HoleType, Vector2> _holeSizes;

	static TutorialFade()
	{
		_holePositions = new Dictionary<HoleType, Vector2> ();
		_holeSizes = new Dictionary<HoleType, Vector2> ();

		_holePositions.Add (HoleType.None, Vector2.zero);
		_holeSizes.Add (HoleType.None, Vector2.zero);

		_holePositions.Add (HoleType.ReadyUp, new Vector2 (-85, -111));
		_holeSizes.Add (HoleType.ReadyUp, new Vector2 (200, 80));

		_holePositions.Add (HoleType.PlayerHand, new Vector2 (0f, -178f));
		// A width of 1e8 makes this hole span the full width at any resolution, so only its height
		// limits it.
		_holeSizes.Add (HoleType.PlayerHand, new Vector2 (1e8f, 125));

		_holePositions.Add (HoleType.Card1, new Vector2 (-168f, -177f));
		_holeSizes.Add (HoleType.Card1, new Vector2 (100, 130));

		_holePositions.Add (HoleType.Card2, new Vector2 (-84f, -177f));
		_holeSizes.Add (HoleType.Card2, new Vector2 (100, 130));

		_holePositions.Add (HoleType.Card3, new Vector2 (0f, -177f));
		_holeSizes.Add (HoleType.Card3, new Vector2 (100, 130));

		_holePositions.Add (HoleType.Card2and3, new Vector2 (-42f, -177f));
		_holeSizes.Add (HoleType.Card2and3, new Vector2 (185, 130));

		_holePositions.Add (HoleType.Whole, new Vector2 (0, 0));
		// A 20000 by 20000 hole uncovers the whole screen.
		_holeSizes.Add (HoleType.Whole, new Vector2 (20000, 20000));

		_holePositions.Add (HoleType.ResultHand, new Vector2 (73f, -304f));
		_holeSizes.Add (HoleType.ResultHand, new Vector2 (250f, 120));
	}


	public HoleType Type
	{
		set
		{
			// Both tables hold every HoleType member, so lookups cannot miss; a new member needs
			// entries in both, or this throws KeyNotFoundException.
			_clearMask.sizeDelta = _holeSizes[value];
			_clearMask.anchoredPosition = _holePositions[value];
		}
	}

	public float FadeAlpha
    {
        get
        {
			return _fade.color.a;
        }
        set
        {
			// The colour is always reset to black, and only alpha comes from the caller.
			_fade.color = new Color(0f, 0f, 0f, value);
        }
    }

	public void Initialize()
	{
		Type = HoleType.None;
		FadeAlpha = 0f;
	}
}
