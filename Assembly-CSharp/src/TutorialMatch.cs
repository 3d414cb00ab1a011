/*
 * Runs a scripted tutorial match on an InGameUI instance, using fixed hands and coroutines instead
 * of real match logic. Initialize must be called once; it builds the UI with this object as its
 * listener and hands DoTutorial to Job.make. Each step coroutine sets a WaitingFor* state and
 * polls it every frame. The UI callbacks (OnOverlayClicked, Play, OnReadyUpClicked) move it back
 * to Fading to release the step. While overlays are shown the game is often paused with
 * Time.timeScale = 0, so fades run on unscaled time. Step timings go out through Misara, and the
 * final MatchResult returns to the listener through OnUIReadyToEndMatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class TutorialMatch : MonoBehaviour, UIListener
{

	/// <summary>
	/// Coroutines set the WaitingFor* values and then spin until a UI callback resets the state to
	/// Fading. Fading means the tutorial is not waiting for any input.
	/// </summary>
	private enum State
	{
		WaitingForInitialization,
		Fading,
		WaitingForReadyUp,
		WaitingForTapToContinue,
		WaitingForPlay,
	}

	/// <summary>
	/// FadeAlpha is the overlay opacity while a message is shown. FadeSpeed is the duration in
	/// unscaled seconds passed to FadeTo, not a rate.
	/// </summary>
	private const float FadeAlpha = .75f;
	private const float FadeSpeed = .75f;

	[SerializeField]
	private InGameUI _inGameUIPrefab; 
	
	/// <summary>
	/// Shown only while WaitForTapToContinue is waiting.
	/// </summary>
	[SerializeField]
	private GameObject _tapAnywhereToContinue;
	
	private UIController _ui;

	/// <summary>
	/// Shared between the step coroutines and the UI callbacks. It is the only signal that input
	/// has arrived.
	/// </summary>
	private State _state;
	private TutorialFade _fade;
	private TutorialTextBox _text;
	/// <summary>
	/// The only card CanPlay accepts while in WaitingForPlay. Play clears it.
	/// </summary>
	private CardDescriptor _cardToPlay;
	private GraphicRaycaster _raycaster;

	private MatchControllerListener _listener;

	/// <summary>
	/// Throws unless the current state equals the given one. Only Initialize uses it, so a second
	/// Initialize call throws because the state is no longer WaitingForInitialization.
	/// </summary>
	private void CheckStateIs(State state)
	{
		if (_state != state)
		{
			throw new Exception("TutorialMatch: invalid state transition from state \"" + _state + "\" to \"" + state + "\"");
		}
	}

	/// <summary>
	/// Shows the prompt, then yields each frame until OnOverlayClicked sets Fading. Coroutines
	/// yielding null still resume while timeScale is 0, so this also works when the game is paused.
	/// </summary>
	private IEnumerator WaitForTapToContinue()
	{
		_state = State.WaitingForTapToContinue;
		
		_tapAnywhereToContinue.SetActive(true);
		
		while (_state == State.WaitingForTapToContinue)
		{
			yield return null;
		}

		_tapAnywhereToContinue.SetActive(false);
	}

	/// <summary>
	/// Write-only. The value goes straight to the raycaster's enabled flag.
	/// </summary>
	public bool BlockClick { set { _raycaster.enabled = value; } }

	private CardDescriptor GetCard(CardDescriptor.Numbers number, CardDescriptor.Suits suit)
	{
		return CardDescriptor.GetCard(number, suit);
	}

	/// <summary>
	/// The UI is told about hand[index] before the slot is overwritten, and the card goes to the
	/// hopper first. Swapping the last two lines would pass the replacement to the hopper instead.
	/// A null replacement leaves the slot empty.
	/// </summary>
	private void DoLocalPlay(CardDescriptor[] hand, int index, CardDescriptor[] hopper, CardDescriptor replacementCard)
	{
		_ui.OnCardPlayed(hand[index], replacementCard);
		AddToHopper(hopper, hand[index]);
		hand[index] = replacementCard;
	}

	/// <summary>
	/// Same bookkeeping as DoLocalPlay, but the UI only learns that the opponent played, not which
	/// card.
	/// </summary>
	private void DoOpponentPlay(CardDescriptor[] hand, int index, CardDescriptor[] hopper, CardDescriptor replacementCard)
	{
		_ui.OnOpponentPlayedCard();
		AddToHopper(hopper, hand[index]);
		hand[index] = replacementCard;
	}

	/// <summary>
	/// Puts the card in the first null slot and ignores null cards. Throws once all slots are
	/// filled. Each side plays five times in the tutorial, so the five-slot hoppers end exactly
	/// full.
	/// </summary>
	private static void AddToHopper(CardDescriptor[] hopper, CardDescriptor card)
	{
		if (card == null)
		{
			return;
		}

		for (int i = 0; i < hopper.Length; ++i)
		{
			if (hopper[i] == null)
			{
				hopper[i] = card;
				return;
			}
		}

		throw new Exception("hopper full");
	}

	/// <summary>
	/// Interpolates from the current overlay alpha to the target using unscaled time, so it still
	/// runs during a pause. Mathf.Lerp clamps t at 1. For example, with duration 0.75 and
	/// 0.3-second frames, t goes 0.4, 0.8, then 1.0 (from 1.2). With duration 0 the loop is skipped
	/// and only the fade alpha is snapped.
	/// </summary>
	private IEnumerator FadeTo(float targetAlpha, float duration)
	{
		float elapsed = 0;
		float original = _fade.FadeAlpha;

		while (elapsed < duration)
		{
			elapsed += Time.unscaledDeltaTime;

			_text.FadeAlpha = _fade.FadeAlpha = Mathf.Lerp(original, targetAlpha, elapsed / duration);

			yield return null;
		}

		_fade.FadeAlpha = targetAlpha;
	}

	/// <summary>
	/// Ignored unless a tap-to-continue wait is active.
	/// </summary>
	public void OnOverlayClicked()
	{
		if (_state == State.WaitingForTapToContinue)
		{
			_state = State.Fading;
		}
	}

	/// <summary>
	/// _tutorialStartTime is fixed when DoTutorial starts. _lastStepStartTime is reset after each
	/// sub-step event, so those events report seconds since the previous event.
	/// </summary>
	private float _tutorialStartTime;
	private float _lastStepStartTime;


	/// <summary>
	/// Sets Fading right after the check, so a repeated call fails. Components are looked up before
	/// the UI is created because the UI gets this object as its listener.
	/// </summary>
	public void Initialize(MatchControllerListener listener)
	{
		CheckStateIs(State.WaitingForInitialization);
		
		_listener = listener;

		_state = State.Fading;

		_fade = GetComponentInChildren<TutorialFade>();
		_fade.Initialize();
		_text = GetComponentInChildren<TutorialTextBox>();
		_text.Initialize();
		_raycaster = GetComponent<GraphicRaycaster>();

		// FadeTo starts from the current alpha, so the overlay begins fully transparent.
		_fade.FadeAlpha = 0;

		_ui = Instantiate(_inGameUIPrefab);
		_ui.Initialize(this);
		_ui.OnMatchFound();
		
		_tapAnywhereToContinue.SetActive(false);

		Job.make(DoTutorial());
	}
	
	public void OnExit()
	{
		_ui.OnExit();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// stepTime is whole seconds, already truncated by the caller.
	/// </summary>
	void SendTutorialStepCompleteEvent(string tutorialStep, int stepTime)
	{
		var parameters = new Dictionary<string, object>();
		parameters.Add("step", tutorialStep);
		parameters.Add("time_taken", stepTime);

		Misara.SendEvent("tutorial_step_complete", parameters);
	}

	/// <summary>
	/// Runs each step to completion in order. The same two hand arrays are passed in alternating
	/// player and opponent roles, and they are changed in place by plays, so replacement cards
	/// carry into later turns. Numbered events report total seconds since the start, not the length
	/// of the step.
	/// </summary>
	private IEnumerator DoTutorial()
	{
		foreach (var cam in Showdown.Instance.sceneCameras)
		{
			cam.enabled = true;				
		}

		_tutorialStartTime = Time.unscaledTime;
		_lastStepStartTime = _tutorialStartTime;

		// The player's first hand. It is also passed as the opponent's hand on the second and
		// fourth turns, after swaps.
		CardDescriptor[] hand1 = new CardDescriptor[]
		{
			GetCard(CardDescriptor.Numbers.Ten,		CardDescriptor.Suits.Diamond),
			GetCard(CardDescriptor.Numbers.Jack,	CardDescriptor.Suits.Heart),
			GetCard(CardDescriptor.Numbers.Jack,	CardDescriptor.Suits.Diamond),
			GetCard(CardDescriptor.Numbers.Seven,	CardDescriptor.Suits.Heart),
			GetCard(CardDescriptor.Numbers.Five,	CardDescriptor.Suits.Diamond),
		};

		yield return StartCoroutine(DealTutorial(hand1));

		CardDescriptor[] hand2 = new CardDescriptor[]
		{
			GetCard(CardDescriptor.Numbers.Ace,		CardDescriptor.Suits.Spade),
			GetCard(CardDescriptor.Numbers.Five,	CardDescriptor.Suits.Heart),
			GetCard(CardDescriptor.Numbers.Ten,		CardDescriptor.Suits.Spade),
			GetCard(CardDescriptor.Numbers.Ten,		CardDescriptor.Suits.Club),
			GetCard(CardDescriptor.Numbers.Six,		CardDescriptor.Suits.Spade),
		};

		// Both hoppers live for the whole tutorial and end up in the MatchResult.
		CardDescriptor[] playerHopper = new CardDescriptor[5];
		CardDescriptor[] opponentHopper = new CardDescriptor[5];

		int tutorialTimeTaken = 0;
		
		yield return StartCoroutine(FirstTurnPlaysTutorial(hand1, playerHopper, hand2, opponentHopper));
		
		_lastStepStartTime = Time.unscaledTime;
		// The cast truncates, so 12.9 seconds is reported as 12.
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("1", tutorialTimeTaken);

		yield return StartCoroutine(TimerTutorial());
		
		_lastStepStartTime = Time.unscaledTime;
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("2", tutorialTimeTaken);

		yield return StartCoroutine(SwapTutorial(hand2));
		
		_lastStepStartTime = Time.unscaledTime;
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("3", tutorialTimeTaken);

		yield return StartCoroutine(SecondTurnPlaysTutorial(hand2, playerHopper, hand1, opponentHopper));
		
		_lastStepStartTime = Time.unscaledTime;
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("4", tutorialTimeTaken);

		yield return StartCoroutine(ThirdTurnPlaysTutorial(hand1, playerHopper, hand2, opponentHopper));
		
		_lastStepStartTime = Time.unscaledTime;
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("5", tutorialTimeTaken);

		yield return StartCoroutine(FourthTurnPlaysTutorial(hand2, playerHopper, hand1, opponentHopper));
		
		_lastStepStartTime = Time.unscaledTime;
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("6", tutorialTimeTaken);

		yield return StartCoroutine(FifthTurnPlaysTutorial(hand1, playerHopper, hand2, opponentHopper));
		
		_lastStepStartTime = Time.unscaledTime;
		tutorialTimeTaken = (int)(_lastStepStartTime - _tutorialStartTime);
		SendTutorialStepCompleteEvent("7", tutorialTimeTaken);
	}

	/// <summary>
	/// The one-second WaitForSeconds uses scaled time, so it must finish before timeScale is set to
	/// 0, or it would never end. Clicks stay blocked through the fades and are allowed only while
	/// waiting for OnReadyUpClicked.
	/// </summary>
	private IEnumerator ReadyUpTutorial()
	{
		BlockClick = true;

		yield return new WaitForSeconds(1);

		_fade.Type = TutorialFade.HoleType.ReadyUp;
		_text.Message = TutorialTextBox.MessageType.ReadyUp;

		Time.timeScale = 0;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		_state = State.WaitingForReadyUp;

		BlockClick = false;

		Debug.Log("TUTORIAL: Waiting for ready up");
		
		while (_state == State.WaitingForReadyUp)
		{
			yield return null;
		}

		BlockClick = true;

		yield return StartCoroutine(FadeTo(0, FadeSpeed));
		// Time is resumed before the 0.3 s scaled wait, for the same reason as the initial
		// one-second wait.
		Time.timeScale = 1;

		yield return new WaitForSeconds(.3f);

		_ui.OnOpponentClickedReady();
	}

	/// <summary>
	/// "-1a" is sent almost at once, since _lastStepStartTime was set just before this runs. The
	/// coroutine then waits for the deal animation to reach WaitingForPlays before pausing.
	/// </summary>
	private IEnumerator DealTutorial(CardDescriptor[] playerInitialHand)
	{
		int tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("-1a", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		_ui.OnDeal(playerInitialHand);

		while (_ui.CurrentAnimationState != AnimationState.WaitingForPlays)
		{
			yield return null;
		}
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("-1b", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		_fade.Type = TutorialFade.HoleType.PlayerHand;
		_text.Message = TutorialTextBox.MessageType.FirstDeal;

		// Pausing before the fade is fine because FadeTo uses unscaled time.
		Time.timeScale = 0;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("-1c", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		Debug.Log("TUTORIAL: Waiting for deal tutorial TTC");

		yield return StartCoroutine(WaitForTapToContinue());
	}

	/// <summary>
	/// The player must play playerHand[1], the Jack of Hearts from hand1. That slot is refilled
	/// with the Two of Spades.
	/// </summary>
	private IEnumerator FirstTurnPlaysTutorial(CardDescriptor[] playerHand, CardDescriptor[] playerHopper, CardDescriptor[] opponentHand, CardDescriptor[] opponentHopper)
	{
		int tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("0a", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		_fade.Type = TutorialFade.HoleType.Card2and3;
		_text.Message = TutorialTextBox.MessageType.TwoJacks;

		yield return StartCoroutine(WaitForTapToContinue());

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("0b", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		_fade.Type = TutorialFade.HoleType.Card2;
		_text.Message = TutorialTextBox.MessageType.TapToPlayFirstCard;

		_cardToPlay = playerHand[1];
		_state = State.WaitingForPlay;

		Debug.Log("TUTORIAL: Waiting for first play");

		while (_state == State.WaitingForPlay)
		{
			yield return null;
		}

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("0c", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		// Time must be running so the replacement deal animation can advance before the turn-0
		// completion check passes.
		Time.timeScale = 1;

		DoLocalPlay(playerHand, 1, playerHopper, GetCard(CardDescriptor.Numbers.Two, CardDescriptor.Suits.Spade));

		_fade.Type = TutorialFade.HoleType.Card2;
		_text.Message = TutorialTextBox.MessageType.ReplacementCards;

		Debug.Log("TUTORIAL: Waiting for end of replacement deal animation");

		while (!_ui.HasFinishedAnimatingLocalPlayerReplacementDealForTurn(0))
		{
			yield return null;
		}

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("0d", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		Time.timeScale = 0;

		Debug.Log("TUTORIAL: Waiting for replacement deal tutorial TTC");
		
		yield return StartCoroutine(WaitForTapToContinue());
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("0e", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		Time.timeScale = 1;

		// Scaled one-second pause after resuming. It is shown before the overlay fades out.
		yield return new WaitForSeconds(1);

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("0f", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		yield return StartCoroutine(FadeTo(0, FadeSpeed));

		// The opponent plays slot 2 of its hand, the Ten of Spades in hand2, which is replaced by
		// the Nine of Clubs.
		DoOpponentPlay(opponentHand, 2, opponentHopper, GetCard(CardDescriptor.Numbers.Nine, CardDescriptor.Suits.Club));
	}

	/// <summary>
	/// Shows the full overlay without pausing the game, so the opponent's replacement deal and the
	/// 1.5 scaled seconds can elapse. No tap is needed; the overlay fades out by itself.
	/// </summary>
	private IEnumerator TimerTutorial()
	{
		_fade.Type = TutorialFade.HoleType.Whole;
		_text.Message = TutorialTextBox.MessageType.TurnTimer;

		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		Debug.Log("TUTORIAL: Waiting for opponent replacement deal");

		while (! _ui.HasFinishedAnimatingOpponentReplacementDealForTurn(0))
		{
			yield return null;
		}

		yield return new WaitForSeconds(1.5f);

		Debug.Log("TUTORIAL: Waiting for turn timer TTC");

		yield return StartCoroutine(FadeTo(0, FadeSpeed));
	}

	/// <summary>
	/// Waits for the UI to reach the swap point, explains the swap with a paused overlay and a tap,
	/// then resumes. It gives the player newPlayerHand (hand2).
	/// </summary>
	private IEnumerator SwapTutorial(CardDescriptor[] newPlayerHand)
	{
		Debug.Log("TUTORIAL: Waiting for swap to end");

		while (_ui.CurrentAnimationState != AnimationState.WaitingForSwapStartOrMatchEnd)
		{
			yield return null;
		}

		Time.timeScale = 0;

		_fade.Type = TutorialFade.HoleType.None;
		_text.Message = TutorialTextBox.MessageType.SwapCards;

		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		yield return StartCoroutine(WaitForTapToContinue());

		yield return StartCoroutine(FadeTo(0, FadeSpeed));
		Time.timeScale = 1;

		_ui.SwapCards(newPlayerHand);
	}

	/// <summary>
	/// Pauses only for the fade-in, then resumes while waiting for the play. After 6 seconds of
	/// scaled time the game pauses again. With timeScale 0, deltaTime is 0, so TimeElapsed stops
	/// growing and the pause holds until Play releases the wait.
	/// </summary>
	private IEnumerator SecondTurnPlaysTutorial(CardDescriptor[] playerHand, CardDescriptor[] playerHopper, CardDescriptor[] opponentHand, CardDescriptor[] opponentHopper)
	{
		Debug.Log("TUTORIAL: Waiting for end of first swap");

		while (_ui.CurrentAnimationState != AnimationState.WaitingForPlays)
		{
			yield return null;
		}

		_fade.Type = TutorialFade.HoleType.Card1;
		_text.Message = TutorialTextBox.MessageType.TapToPlaySecondCard;

		Time.timeScale = 0;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		_cardToPlay = playerHand[0];
		_state = State.WaitingForPlay;

		Time.timeScale = 1;

		Debug.Log("TUTORIAL: Waiting for second play");

		var TimeElapsed = 0.0f;
		while (_state == State.WaitingForPlay)
		{
			TimeElapsed += Time.deltaTime;
			if(TimeElapsed > 6.0f) {
				Time.timeScale = 0;
			}
			yield return null;
			
		}
		Time.timeScale = 1;


		// Both plays happen together once the player taps. Slot 0 gets the Ace of Clubs, and the
		// opponent's slot 4 gets the Queen of Spades.
		DoLocalPlay(playerHand, 0, playerHopper, GetCard(CardDescriptor.Numbers.Ace, CardDescriptor.Suits.Club));
		DoOpponentPlay(opponentHand, 4, opponentHopper, CardDescriptor.GetCard(CardDescriptor.Numbers.Queen, CardDescriptor.Suits.Spade));

		yield return StartCoroutine(FadeTo(0, FadeSpeed));

		while (_ui.CurrentAnimationState != AnimationState.WaitingForSwapStartOrMatchEnd)
		{
			yield return null;
		}
		
		// The array the opponent held becomes the player's hand. The next turn's call swaps the
		// argument order to match.
		_ui.SwapCards(opponentHand);
	}

	/// <summary>
	/// Same pattern as the second turn, with player slot 2 (refilled with the Eight of Spades) and
	/// opponent slot 3 (refilled with the Two of Hearts).
	/// </summary>
	private IEnumerator ThirdTurnPlaysTutorial(CardDescriptor[] playerHand, CardDescriptor[] playerHopper, CardDescriptor[] opponentHand, CardDescriptor[] opponentHopper)
	{
		Debug.Log("TUTORIAL: Waiting for end of second swap");

		while (_ui.CurrentAnimationState != AnimationState.WaitingForPlays)
		{
			yield return null;
		}

		_fade.Type = TutorialFade.HoleType.Card3;
		_text.Message = TutorialTextBox.MessageType.TapToPlayThirdCard;

		Time.timeScale = 0;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		_cardToPlay = playerHand[2];
		_state = State.WaitingForPlay;

		Debug.Log("TUTORIAL: Waiting for third play");

		Time.timeScale = 1;
		var TimeElapsed = 0.0f;
		while (_state == State.WaitingForPlay)
		{
			TimeElapsed += Time.deltaTime;
			if(TimeElapsed > 6.0f) {
				Time.timeScale = 0;
			}
			yield return null;
		}
		Time.timeScale = 1;

		DoLocalPlay(playerHand, 2, playerHopper, GetCard(CardDescriptor.Numbers.Eight, CardDescriptor.Suits.Spade));
		DoOpponentPlay(opponentHand, 3, opponentHopper, CardDescriptor.GetCard(CardDescriptor.Numbers.Two, CardDescriptor.Suits.Heart));

		yield return StartCoroutine(FadeTo(0, FadeSpeed));

		while (_ui.CurrentAnimationState != AnimationState.WaitingForSwapStartOrMatchEnd)
		{
			yield return null;
		}
		
		_ui.SwapCards(opponentHand);
	}

	/// <summary>
	/// Same pattern again, with player slot 0 (Queen of Diamonds) and opponent slot 0 (Jack of
	/// Clubs).
	/// </summary>
	private IEnumerator FourthTurnPlaysTutorial(CardDescriptor[] playerHand, CardDescriptor[] playerHopper, CardDescriptor[] opponentHand, CardDescriptor[] opponentHopper)
	{
		Debug.Log("TUTORIAL: Waiting for end of third swap");

		while (_ui.CurrentAnimationState != AnimationState.WaitingForPlays)
		{
			yield return null;
		}

		_fade.Type = TutorialFade.HoleType.Card1;
		_text.Message = TutorialTextBox.MessageType.TapToPlayFourthCard;

		Time.timeScale = 0;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));

		_cardToPlay = playerHand[0];
		_state = State.WaitingForPlay;

		Debug.Log("TUTORIAL: Waiting for fourth play");

		Time.timeScale = 1;
		var TimeElapsed = 0.0f;
		while (_state == State.WaitingForPlay)
		{
			TimeElapsed += Time.deltaTime;
			if(TimeElapsed > 6.0f) {
				Time.timeScale = 0;
			}
			yield return null;
		}
		Time.timeScale = 1;

		DoLocalPlay(playerHand, 0, playerHopper, GetCard(CardDescriptor.Numbers.Queen, CardDescriptor.Suits.Diamond));
		DoOpponentPlay(opponentHand, 0, opponentHopper, CardDescriptor.GetCard(CardDescriptor.Numbers.Jack, CardDescriptor.Suits.Club));

		yield return StartCoroutine(FadeTo(0, FadeSpeed));

		while (_ui.CurrentAnimationState != AnimationState.WaitingForSwapStartOrMatchEnd)
		{
			yield return null;
		}
		
		_ui.SwapCards(opponentHand);
	}

	/// <summary>
	/// The last turn, with extra timing events "6a" to "6k", each measuring time since the previous
	/// event. After the plays it shows two paused messages over the result hand and then ends the
	/// match.
	/// </summary>
	private IEnumerator FifthTurnPlaysTutorial(CardDescriptor[] playerHand, CardDescriptor[] playerHopper, CardDescriptor[] opponentHand, CardDescriptor[] opponentHopper)
	{
		int tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6a", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		Debug.Log("TUTORIAL: Waiting for end of fourth swap");

		while (_ui.CurrentAnimationState != AnimationState.WaitingForPlays)
		{
			yield return null;
		}

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6b", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		_fade.Type = TutorialFade.HoleType.Card1;
		_text.Message = TutorialTextBox.MessageType.TapToPlayFifthCard;

		Time.timeScale = 0;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6c", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		_cardToPlay = playerHand[0];
		_state = State.WaitingForPlay;

		Debug.Log("TUTORIAL: Waiting for fifth play");

		Time.timeScale = 1;
		var TimeElapsed = 0.0f;
		while (_state == State.WaitingForPlay)
		{
			TimeElapsed += Time.deltaTime;
			if(TimeElapsed > 6.0f) {
				Time.timeScale = 0;
			}
			yield return null;
		}

		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6d", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		Time.timeScale = 1;

		// Null replacements leave these slots empty. These are each side's fifth play, so both
		// hoppers are now full.
		DoLocalPlay(playerHand, 0, playerHopper, null);
		DoOpponentPlay(opponentHand, 3, opponentHopper, null);

		yield return StartCoroutine(FadeTo(0, FadeSpeed));
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6e", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		yield return new WaitForSeconds(1);
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6f", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		Time.timeScale = 0;
		_fade.Type = TutorialFade.HoleType.ResultHand;
		_text.Message = TutorialTextBox.MessageType.FullHouse1;
		yield return StartCoroutine(FadeTo(FadeAlpha, FadeSpeed));
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6g", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		yield return StartCoroutine(WaitForTapToContinue());
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6h", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		_text.Message = TutorialTextBox.MessageType.FullHouse2;

		yield return StartCoroutine(WaitForTapToContinue());
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6i", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		Time.timeScale = 1;
		
		yield return StartCoroutine(FadeTo(0, FadeSpeed));
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6j", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;

		while (_ui.CurrentAnimationState != AnimationState.WaitingForSwapStartOrMatchEnd)
		{
			yield return null;
		}
		
		tutorialTimeTaken = (int)(Time.unscaledTime - _lastStepStartTime);
		SendTutorialStepCompleteEvent("6k", tutorialTimeTaken);
		
		_lastStepStartTime = Time.unscaledTime;
		
		// The result holds the hopper arrays themselves, filled by the plays above.
		MatchResult result = new MatchResult()
		{
			PlayerHopper = playerHopper,
			OpponentHopper = opponentHopper,
			IsTutorial = true
		};
		
		// Only the reward's Name is set here.
		string goldText = "Here's 20 Free Gold! Play Duels to Win more Gold";
		result.BetReward = new MatchReward { Name = goldText };
		
		_ui.OnMatchEnd(result);

		// Total whole seconds since DoTutorial began, unlike the per-step events above.
		tutorialTimeTaken = (int)(Time.unscaledTime - _tutorialStartTime);
		Misara.SendEvent("Tutorial_End",
			new Dictionary<string, object> { { "time_taken", tutorialTimeTaken } });
	}

	/// <summary>
	/// Releases ReadyUpTutorial only while it is waiting; other clicks are ignored.
	/// </summary>
	public void OnReadyUpClicked()
	{
		if (_state == State.WaitingForReadyUp)
		{
			_ui.OnLocalPlayerClickedReady();
			_state = State.Fading;
		}
	}

	/// <summary>
	/// True only while a play is awaited and the card equals _cardToPlay.
	/// </summary>
	public bool CanPlay(CardDescriptor c)
	{
		return _state == State.WaitingForPlay && _cardToPlay == c;
	}

	public void OnCancelMatchFindClicked()
	{
		throw new Exception("Invalid method called");
	}

	/// <summary>
	/// autoPick is ignored. An accepted play only changes state; the step coroutine performs the
	/// actual play through DoLocalPlay after it sees Fading.
	/// </summary>
	public void Play(CardDescriptor c, bool autoPick = false)
	{
		if (CanPlay(c))
		{
			_state = State.Fading;
			_cardToPlay = null;
		}
	}

	public void OnAutoplayFailed()
	{
	}

	/// <summary>
	/// Passes the result on to the listener given to Initialize.
	/// </summary>
	public void OnUIReadyToEndMatch(MatchResult result)
	{
		_listener.ShowResultsOfTutorial(result);
	}
}
