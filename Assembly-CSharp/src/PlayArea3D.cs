/*
 * Runs the 3D card-table animations: the opening deal, moving played cards into hoppers,
 * replacement draws, and swapping the two hands between turns. Each public entry point starts a
 * coroutine or a hopper callback chain, and when the animation ends it reports back through the
 * listener passed to Initialize. Initialize must run first, because it stores that listener, the
 * camera, and the home positions that AnimateSwap moves the hands between. At the end of each swap
 * the two hand fields are exchanged, so later calls act on the pile now sitting in the local
 * player's position.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayArea3D : MonoBehaviour {

	public const float CardDealInterval = .1f; // time between cards being dealt in the intro sequence

	[SerializeField]
	private AnimationCurve _handSwapCurve;
	[SerializeField]
	private AnimationCurve _handSwapRotCurve;
	[SerializeField]
	private float _handSwapDur = 0.4f;
	[SerializeField]
	private float _handSwapDelay = 0.4f;

	[SerializeField]
	public Pile _playerHand;
	[SerializeField]
	public Pile _opponentHand;
	[SerializeField]
	private Hopper _playerHopper;
	[SerializeField]
	private Hopper _opponentHopper;

	[SerializeField]
	private Vector3 _opponentHandResultsPos;

	/// <summary>
	/// Home positions captured in Initialize; each swap moves every hand to the other one's home.
	/// </summary>
	private Vector3 playerHandPosition;
	private Vector3 opponentHandPosition;

	private Camera c;

	private PlayArea3DListener _listener;


	public void Initialize(PlayArea3DListener listener) {
		_listener = listener;

		_playerHopper.Clear ();
		_opponentHopper.Clear ();

		_playerHand.Clear ();
		_opponentHand.Clear ();

		playerHandPosition = _playerHand.transform.localPosition;
		opponentHandPosition = _opponentHand.transform.localPosition;

		c = GetComponentInChildren<Camera> ();
		c.enabled = true;

	}

	public void OnInitialDeal(CardDescriptor[] cards) {
		StartCoroutine (AnimateInitialDraw (cards));
	}

	/// <summary>
	/// Deals alternately, player then opponent, with a CardDealInterval wait after each card, so 5
	/// cards take 10 × 0.1 = 1 second. It then waits until every player card is face up before
	/// starting the game.
	/// </summary>
	private IEnumerator AnimateInitialDraw(CardDescriptor[] cards) {
		for (int i = 0; i < cards.Length; ++i) {
			_playerHand.DealCard (i, true, OnCardClicked, cards [i]);
			yield return new WaitForSeconds (CardDealInterval);
			// Opponent cards are dealt with a null descriptor, so they carry no card identity.
			_opponentHand.DealCard (i, false, OnCardClicked, null);
			yield return new WaitForSeconds (CardDealInterval);
		}
		_playerHand.SetCards (cards);

		while (!_playerHand.AllCardsUp) {
			yield return null;
		}

		//start game
		_listener.OnFirstDealAnimationDone ();
	}

	/// <summary>
	/// Click callback given to each dealt card; it returns whether the listener accepted the play.
	/// </summary>
	private bool OnCardClicked (CardDescriptor card) {
		return _listener.PlayCard (card);
	}

	/// <summary>
	/// The opponent's card is picked at random, and its replacement draw only starts once the
	/// hopper invokes its completion callback.
	/// </summary>
	public void OnOpponentPlayedCard(bool doReplacementDraw) {
		HandCard card = _opponentHand.PullRandomCardFromPile ();
		_opponentHopper.PushToHopper (card, () => {
			StartCoroutine(DoOpponentDraw(doReplacementDraw));
		});
	}

	public void OnCardPlayed(CardDescriptor cardPlayed, CardDescriptor replacementCard) {
		//transfer card to hopper
		HandCard playedCard = _playerHand.PullCardFromPile (cardPlayed);
		_playerHopper.PushToHopper (playedCard, () => {
			StartCoroutine(DoPlayerDraw(replacementCard));
		});
	}

	private IEnumerator DoPlayerDraw(CardDescriptor card) {
		// A null replacement skips the draw, but the listener is still notified so the turn moves
		// on.
		if (card != null) {
			_playerHand.DealReplacementCard(true, OnCardClicked, card);
	
			while (!_playerHand.AllCardsUp) {
				yield return null;
			} 
		}
		//opponent time to play
		_listener.OnLocalPlayerReplacementAnimationDone();
	}

	private IEnumerator DoOpponentDraw(bool doReplacementDraw) {
		if (doReplacementDraw) {
			_opponentHand.DealReplacementCard (false, OnCardClicked, null);
			// Unlike the player's draw, this waits a fixed second instead of polling AllCardsUp.
			yield return new WaitForSeconds (1.0f);
		}
		_listener.OnOpponentReplacementAnimationDone();
	}

	public void EndTurnThenSwapCards(CardDescriptor[] cards) {
		//opponent's turn, swap camera POV
		StartCoroutine (AnimateSwap (cards));
	}

	private IEnumerator AnimateSwap(CardDescriptor[] cards) {
		//flip cards down
		_playerHand.FlipAllCardsDown();
		_opponentHand.FlipAllCardsDown();

		Vector3 playerHandCurPos = _playerHand.transform.localPosition;
		Vector3 opponentHandCurPos = _opponentHand.transform.localPosition;

		_playerHand.StartHandSwap ();
		_opponentHand.StartHandSwap ();

		// Both hands are flipped down and told a swap has begun; the player's cards are cleared
		// only after the delay.
		yield return new WaitForSeconds (_handSwapDelay);
		_playerHand.SetCards (null);

		float timer = 0;
		// timer / _handSwapDur runs from about 0 to just past 1, and both curves are sampled at
		// that fraction. Rotation goes from 0 to 180 degrees on Z for one hand and back to 0 for
		// the other.
		while (timer <= _handSwapDur) {
			timer += Time.deltaTime;
			_playerHand.transform.localPosition = Vector3.Lerp(playerHandCurPos, opponentHandPosition, _handSwapCurve.Evaluate(timer / _handSwapDur));
			_playerHand.transform.eulerAngles = Vector3.Lerp(new Vector3(0,0,0), new Vector3(0,0,180), _handSwapRotCurve.Evaluate(timer / _handSwapDur));

			_opponentHand.transform.localPosition = Vector3.Lerp(opponentHandCurPos, playerHandPosition, _handSwapCurve.Evaluate(timer / _handSwapDur));
			_opponentHand.transform.eulerAngles = Vector3.Lerp(new Vector3(0,0,180), new Vector3(0,0,0), _handSwapRotCurve.Evaluate(timer / _handSwapDur));
			yield return null;
		}

		// Sets the exact end pose, since the last frame's fraction rarely lands on exactly 1.
		_playerHand.transform.localPosition = opponentHandPosition;
		_playerHand.transform.eulerAngles = new Vector3 (0, 0, 180);

		_opponentHand.transform.localPosition = playerHandPosition;
		_opponentHand.transform.eulerAngles = new Vector3(0,0,0);

		_opponentHand.ChangeHandOwner (true);
		_playerHand.ChangeHandOwner (false);
		_playerHand.FinishHandSwap ();
		_opponentHand.FinishHandSwap ();

		// Exchanges the references so _playerHand names the pile now in front of the local player.
		Pile temp = _playerHand;
		_playerHand = _opponentHand;
		_opponentHand = temp;

		_playerHand.SetCards (cards);
		_playerHand.FlipAllCardsUp ();

		while (!_playerHand.AllCardsUp) {
			yield return null;
		}

		_listener.OnSwapAnimationDone();

	}

	public int IndexOfCardInPlayerHand(HandCard card) {
		return _playerHand.IndexOf (card);
	}

	public void AssumeResultsPosition() {
		// Moves the opponent hand to its results spot; Reset3DUI moves it back to the stored home
		// position.
		_opponentHand.transform.localPosition = _opponentHandResultsPos;
		_playerHand.DealReplacementCard(true, null, null);
		_opponentHand.DealReplacementCard(false, null, null);

		_playerHopper.Clear ();
		_opponentHopper.Clear ();
	}

	public void Reset3DUI() {
		_opponentHand.transform.localPosition = opponentHandPosition;
	}

	public Camera UICam() {
		return c;
	}

	public interface PlayArea3DListener {
		void OnFirstDealAnimationDone();
		void OnSwapAnimationDone();
		void OnOpponentReplacementAnimationDone();
		void OnLocalPlayerReplacementAnimationDone();
		bool PlayCard(CardDescriptor card);
	}

}
