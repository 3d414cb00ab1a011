/*
 * Drives the match UI through two state machines. The match logic state is moved by calls from the
 * UIListener controller. The animation state is moved by callbacks from PlayArea3D and by this
 * class's own coroutines. Deals, swaps and match end each run as coroutines through a queue, so
 * their animations play one after another in call order. Each turn, WaitForPlays counts down the
 * turn time, sends each recorded play to the play area once, autoplays a random card if the local
 * player has not played, and waits for both replacement animations before the next swap or match
 * end.
 */
using System;
using System.Collections;
using UnityEngine;
using static Match;

public class InGameUI : MonoBehaviour, UIController, PlayArea3D.PlayArea3DListener
{
    /// <summary>
    /// Raised when the first deal or a swap animation finishes and the hand can be clicked;
    /// onCardsBecameUnplayable is raised later by TriggerEventWhenCardsUnplayable.
    /// </summary>
    public static event Action onCardsBecamePlayable;
    public static event Action onCardsBecameUnplayable;
    
    [SerializeField]
    private InGameUITextbox _textbox;
    [SerializeField]
    private GameObject _bongLabel;
    [SerializeField]
    private GameObject _lockedPanel;
    [SerializeField]
    private float _durationBeforeLockedAppears = 2f;

    /// <summary>
    /// The match state is moved at once by controller calls, while the animation state catches up
    /// only as queued coroutines reach their turn.
    /// </summary>
    public enum MatchLogicState
    {
        WaitingForInitialization = 0,   //Before calling Initialize
        WaitingForMatch = 1,            //Initialized, waiting for UIListener to call OnMatchFound
        WaitingForReadyUp = 2,          //Match was found, waiting for ready-ups
        WaitingForPlays = 3,            //All have readyd up, waiting for plays
        WaitingForSwapOrMatchEnd = 4,   //Local player and opponent have played, waiting for swap animation or end match animation
        Finished = 5,                   //Finished
    }
    [Edit.ReadOnly]
    public MatchLogicState _matchLogicState = MatchLogicState.WaitingForInitialization;

    [SerializeField]
    [Edit.ReadOnly]
    private AnimationState _animationState;

    /// <summary>
    /// _currentCoroutineId hands out tickets in queue order, and _nextCoroutineToExecute is the
    /// ticket allowed to run; together they let queued routines run only one at a time.
    /// </summary>
    private uint _currentCoroutineId = 0;
    private uint _nextCoroutineToExecute = 0;

    private UIListener _controller;
    private PlayArea3D _playArea;

    #region PlayArea3DListener stuff
    //These bools serve as guards
    private bool _localPlayerReplacementAnimationDone;
    /// <summary>
    /// Both flags are cleared before a deal or swap and set by the replacement-animation callbacks;
    /// WaitForPlays ends its turn only once both are true.
    /// </summary>
    private bool _opponentReplacementAnimationDone;

    /// <summary>
    /// Per-turn records indexed by turn 0 to 4: the local card played and its replacement, whether
    /// the opponent has played, and whether each play has been sent to the play area. A null in
    /// _localPlayerPlays marks a turn the local player has not played yet.
    /// </summary>
    private readonly CardDescriptor[] _localPlayerPlays = new CardDescriptor[5];
    private readonly CardDescriptor[] _localPlayerReplacements = new CardDescriptor[5];
    private readonly bool[] _opponentPlaysReceived = new bool[5];
    private readonly bool[] _localPlayerPlaysAnimationRequested = new bool[5];
    private readonly bool[] _opponentPlaysAnimationRequested = new bool[5];
    /// <summary>
    /// Starts at -1, so the turn being played, read as _lastTurnAnimated + 1, is 0 before anything
    /// has been animated.
    /// </summary>
    [SerializeField]
    [Edit.ReadOnly]
    private int _lastTurnAnimated = -1;

    #endregion PlayArea3DListener stuff

    /// <summary>
    /// The hand autoplay picks from; set on deal and swap, and set to null once the local player
    /// plays.
    /// </summary>
    private CardDescriptor[] _currentHand;

    #region Init & transition 
    private void CheckMatchStateIs(MatchLogicState validState)
    {
        if (_matchLogicState != validState)
        {
            throw new Exception("Method called on invalid match state " + _matchLogicState + ", expected " + validState);
        }
    }

    private void CheckAnimationStateIs(AnimationState validState)
    {
        if (_animationState != validState)
        {
            throw new Exception("Method called on invalid animation state " + _animationState + ", expected " + validState);
        }
    }

    private void QueueCoroutine(Func<IEnumerator> routine)
    {
        StartCoroutine(DoQueueCoroutine(routine));
    }

    /// <summary>
    /// StartCoroutine runs this body up to its first yield at once, so the ticket is taken when
    /// QueueCoroutine is called. Example: three calls take tickets 0, 1 and 2, and ticket 1 waits
    /// each frame until ticket 0's routine ends and raises _nextCoroutineToExecute to 1.
    /// </summary>
    private IEnumerator DoQueueCoroutine(Func<IEnumerator> routine)
    {
        uint id = _currentCoroutineId++;
        while (_nextCoroutineToExecute < id)
        {
            yield return null;
        }

        yield return StartCoroutine(routine());

        // The counter only advances after the routine completes. If it never finishes, every
        // later queued coroutine waits forever.
        ++_nextCoroutineToExecute;
    }

    #endregion Init & transition

    /// <summary>
    /// Sends each side's play for currentTurn to the play area at most once. It is polled every
    /// frame, so a play recorded at any moment is animated on the next frame. The flag passed for
    /// the opponent is false only for turn 4, the last one.
    /// </summary>
    private void CheckNeedsToAnimatePlays(int currentTurn)
    {
        if (_localPlayerPlays[currentTurn] != null && !_localPlayerPlaysAnimationRequested[currentTurn])
        {
            _localPlayerPlaysAnimationRequested[currentTurn] = true;
            _playArea.OnCardPlayed(_localPlayerPlays[currentTurn], _localPlayerReplacements[currentTurn]);
        }
        if (_opponentPlaysReceived[currentTurn] && !_opponentPlaysAnimationRequested[currentTurn])
        {
            _opponentPlaysAnimationRequested[currentTurn] = true;
            _playArea.OnOpponentPlayedCard(currentTurn < 4);
        }
    }

    private UIClock3D _3DClock;
    
    /// <summary>
    /// Must come first and only once: it finds the scene object named 3DPlayArea, registers this as
    /// its listener, shows the opening text with no timeout and resets the clock.
    /// </summary>
    public void Initialize(UIListener controller)
    {
        CheckMatchStateIs(MatchLogicState.WaitingForInitialization);
        if (_controller != null)
        {
            throw new Exception("InGameUI being initialized multiple times");
        }
        _controller = controller;

        var playAreaObject = GameObject.Find("3DPlayArea");
        _playArea = playAreaObject.GetComponent<PlayArea3D>();
        _playArea.Initialize(this);

        _textbox.Show("MAKE THE BEST POKER HAND", float.PositiveInfinity, 0.75f);
        _matchLogicState = MatchLogicState.WaitingForMatch;

        _3DClock = FindObjectOfType<UIClock3D>();
        _3DClock.ResetClock();

        _lockedPanel.SetActive(false);

    }

    public void OnMatchFound()
    {
        CheckMatchStateIs(MatchLogicState.WaitingForMatch);
        
        _matchLogicState = MatchLogicState.WaitingForReadyUp;
    }

    /// <summary>
    /// Ready clicks only check the match state; the move to WaitingForPlays happens in OnDeal.
    /// </summary>
    public void OnLocalPlayerClickedReady()
    {
        CheckMatchStateIs(MatchLogicState.WaitingForReadyUp);
    }

    public void OnOpponentClickedReady()
    {
        CheckMatchStateIs(MatchLogicState.WaitingForReadyUp);
    }

    /// <summary>
    /// The match state moves at once, but the deal animation is queued and starts only after any
    /// earlier queued routine has ended.
    /// </summary>
    public void OnDeal(CardDescriptor[] cards)
    {
        CheckMatchStateIs(MatchLogicState.WaitingForReadyUp);
        _matchLogicState = MatchLogicState.WaitingForPlays;
        _currentHand = cards;

        QueueCoroutine(() => DoIntroAndInitialDraw(cards));
    }

    /// <summary>
    /// Hands the initial deal to the play area, then polls until OnFirstDealAnimationDone moves the
    /// animation state on, and only then opens the first turn.
    /// </summary>
    private IEnumerator DoIntroAndInitialDraw(CardDescriptor[] cards)
    {
        CheckAnimationStateIs(AnimationState.WaitingForIntroStart);
        _animationState = AnimationState.WaitingForFirstDealDone;
        
        // Cleared here because WaitForPlays waits on both flags at the end of the turn.
        _localPlayerReplacementAnimationDone = _opponentReplacementAnimationDone = false;
        _playArea.OnInitialDeal(cards);

        while (_animationState == AnimationState.WaitingForFirstDealDone)
        {
            yield return null;
        }

        _textbox.Show("TAP A CARD TO SELECT IT", 3, 0.75f);
        yield return StartCoroutine(WaitForPlays());
    }

    /// <summary>
    /// Starts the watcher that later shows the locked panel; OnSwapAnimationDone runs the same
    /// steps after each swap.
    /// </summary>
    public void OnFirstDealAnimationDone()
    {
        CheckAnimationStateIs(AnimationState.WaitingForFirstDealDone);

        _animationState = AnimationState.WaitingForPlays;

        _lockedPanel.SetActive(false);
        onCardsBecamePlayable.SafeInvoke();

        StartCoroutine(TriggerEventWhenCardsUnplayable());
    }

    private IEnumerator WaitForPlays()
    {
        CheckAnimationStateIs(AnimationState.WaitingForPlays);

        //Start Timed bet
        float autoplayTime = Showdown.Instance.TurnDuration;

        // Example: once turn 0 has been animated, _lastTurnAnimated is 0, so this turn is 1.
        int currentTurn = _lastTurnAnimated + 1;
        float timeElapsed = 0f;

        _3DClock.DoRoundSequence();
        
        // Counts the turn time in frame time while polling for plays, which can arrive before or
        // during this window.
        while (timeElapsed < autoplayTime)
        {
            timeElapsed += Time.deltaTime;
            CheckNeedsToAnimatePlays(currentTurn);
            yield return null;
        }

        // Autoplay: if time ran out with no local play, a random card from the current hand is
        // played with the autoplay flag set. If Play throws, the exception is logged and the
        // controller is told, so it can retry.
        if (_localPlayerPlays[currentTurn] == null)
        {
            try
            {
                _controller.Play(_currentHand[UnityEngine.Random.Range(0, _currentHand.Length)], true);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                //Try again since play was invalid
                _controller.OnAutoplayFailed();
            }
        }

        AudioSource.PlayClipAtPoint(Showdown.Instance.Sounds.DongSound, Camera.main.transform.position);
        _bongLabel.SetActive(true);
        
        //End Timed Bet
        
        while (!_localPlayerPlaysAnimationRequested[currentTurn] || !_opponentPlaysAnimationRequested[currentTurn])
        {
            // Keeps polling until both plays of this turn have been sent to the play area, because
            // the opponent's play or the autoplayed card can still arrive after the timer.
            CheckNeedsToAnimatePlays(currentTurn);
            yield return null;
        }
        
        // Then waits for both replacement-deal callbacks before closing the turn.
        while (!_localPlayerReplacementAnimationDone || !_opponentReplacementAnimationDone)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        _lockedPanel.SetActive(false);

        // This state lets the next queued AnimateSwap or DoMatchEnd pass its state check.
        // _lastTurnAnimated moves in the same frame, so the next turn index is one higher.
        _animationState = AnimationState.WaitingForSwapStartOrMatchEnd;
        _lastTurnAnimated = currentTurn;
    }

    /// <summary>
    /// Stores the play in the first turn with no local card. It throws if the local player would
    /// get two turns ahead. Example: local turns 0 and 1 are filled but only the opponent's turn 0
    /// is in, so the new play finds turn 2 and sees turn 1 missing. If the opponent's play for the
    /// same turn is already in, both have played and the match state moves on.
    /// </summary>
    public void OnCardPlayed(CardDescriptor cardPlayed, CardDescriptor replacementCard)
    {
        CheckMatchStateIs(MatchLogicState.WaitingForPlays);

        int firstAvailableTurn = -1;
        for (int i = 0; i < _localPlayerPlays.Length; ++i)
        {
            if (_localPlayerPlays[i] == null)
            {
                firstAvailableTurn = i;
                break;
            }
        }

        if (firstAvailableTurn > 0 && !_opponentPlaysReceived[firstAvailableTurn-1])
        {
            throw new Exception("Receiving two local player plays while opponent still hasn't made one");
        }

        _localPlayerPlays[firstAvailableTurn] = cardPlayed;
        _localPlayerReplacements[firstAvailableTurn] = replacementCard;
        _currentHand = null;

        if (_opponentPlaysReceived[firstAvailableTurn])
        {
            _matchLogicState = MatchLogicState.WaitingForSwapOrMatchEnd;
        }
    }

    /// <summary>
    /// Same as OnCardPlayed, but for the opponent; only the fact that the opponent played is
    /// recorded, not the card.
    /// </summary>
    public void OnOpponentPlayedCard()
    {
        CheckMatchStateIs(MatchLogicState.WaitingForPlays);

        int firstAvailableTurn = -1;
        for (int i = 0; i < _opponentPlaysReceived.Length; ++i)
        {
            if (!_opponentPlaysReceived[i])
            {
                firstAvailableTurn = i;
                break;
            }
        }

        if (firstAvailableTurn > 0 && _localPlayerPlays[firstAvailableTurn-1] == null)
        {
            throw new Exception("Receiving two opponent plays while local player still hasn't made one");
        }
        
        _opponentPlaysReceived[firstAvailableTurn] = true;

        if (_localPlayerPlays[firstAvailableTurn] != null)
        {
            _matchLogicState = MatchLogicState.WaitingForSwapOrMatchEnd;
        }
    }
    
    /// <summary>
    /// Accepted only in WaitingForPlays, which holds from the end of a deal or swap until
    /// WaitForPlays finishes.
    /// </summary>
    public void OnLocalPlayerReplacementAnimationDone()
    {
        CheckAnimationStateIs(AnimationState.WaitingForPlays);

        _localPlayerReplacementAnimationDone = true;
    }

    public void OnOpponentReplacementAnimationDone()
    {
        CheckAnimationStateIs(AnimationState.WaitingForPlays);

        _opponentReplacementAnimationDone = true;
    }

    /// <summary>
    /// Called after both plays of a turn. The next hand is taken now, and the swap animation is
    /// queued behind any running routine.
    /// </summary>
    public void SwapCards(CardDescriptor[] newLocalPlayerCards)
    {
        CheckMatchStateIs(MatchLogicState.WaitingForSwapOrMatchEnd);

        _matchLogicState = MatchLogicState.WaitingForPlays;
        _currentHand = newLocalPlayerCards;

        QueueCoroutine(() => AnimateSwap(newLocalPlayerCards));
    }

    /// <summary>
    /// Needs the previous WaitForPlays to have set WaitingForSwapStartOrMatchEnd. It then asks the
    /// play area to end the turn and swap, and polls until OnSwapAnimationDone.
    /// </summary>
    private IEnumerator AnimateSwap(CardDescriptor[] cards)
    {
        CheckAnimationStateIs(AnimationState.WaitingForSwapStartOrMatchEnd);
        _animationState = AnimationState.WaitingForSwapDone;

        _bongLabel.SetActive(false);

        _localPlayerReplacementAnimationDone = _opponentReplacementAnimationDone = false;
        _textbox.Show("SWAPPING HANDS", float.PositiveInfinity, 0.75f);
        _playArea.EndTurnThenSwapCards(cards);

        while (_animationState == AnimationState.WaitingForSwapDone)
        {
            yield return null;
        }

        // A hold time of 0 starts fading the swap text at once, replacing the endless display
        // shown above.
        _textbox.Show("SWAPPING HANDS", 0, 0.75f);
        yield return StartCoroutine(WaitForPlays());
    }

    public void OnSwapAnimationDone()
    {
        CheckAnimationStateIs(AnimationState.WaitingForSwapDone);
        _animationState = AnimationState.WaitingForPlays;

        _lockedPanel.SetActive(false);
        onCardsBecamePlayable.SafeInvoke();

        StartCoroutine(TriggerEventWhenCardsUnplayable());
    }

    //Shows the locked panel [_durationBeforeLockedAppears] seconds after the local player's play
    private IEnumerator TriggerEventWhenCardsUnplayable()
    {
        // Waits while the turn is open and the local player has not played; it also stops waiting
        // if the animation state leaves WaitingForPlays.
        while (_animationState == AnimationState.WaitingForPlays && _localPlayerPlays[_lastTurnAnimated + 1] == null)
        {
            yield return null;
        }
        yield return new WaitForSeconds(_durationBeforeLockedAppears);

        _lockedPanel.SetActive(true);
        onCardsBecameUnplayable.SafeInvoke();
    }

    /// <summary>
    /// Accepts a click only while plays are open, before the local player has played this turn, and
    /// when the controller allows the card. A PlayException is logged and gives false; other
    /// exceptions propagate.
    /// </summary>
    public bool PlayCard(CardDescriptor card)
    {
        if (_animationState == AnimationState.WaitingForPlays && _localPlayerPlays[_lastTurnAnimated + 1] == null && _controller.CanPlay(card))
        {
            try
            {
                _controller.Play(card, false);
                return true;
            }
            catch (PlayException e)
            {
                Debug.LogException(e);
            }
        }
        return false;
    }

    public void OnExit()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public AnimationState CurrentAnimationState
    {
        get
        {
            return _animationState;
        }
    }

    /// <summary>
    /// True once this turn's local play was sent to the play area and either the replacement
    /// animation is done or the next turn's play was sent. Always false for turn 4 and above, which
    /// keeps turn + 1 inside the five-element arrays.
    /// </summary>
    public bool HasFinishedAnimatingLocalPlayerReplacementDealForTurn(int turn)
    {
        return turn < 4 && _localPlayerPlaysAnimationRequested[turn] && (_localPlayerReplacementAnimationDone || _localPlayerPlaysAnimationRequested[turn + 1]);
    }

    public bool HasFinishedAnimatingOpponentReplacementDealForTurn(int turn)
    {
        return turn < 4 && _opponentPlaysAnimationRequested[turn] && (_opponentReplacementAnimationDone || _opponentPlaysAnimationRequested[turn + 1]);
    }

    /// <summary>
    /// The match can end only after both plays of a turn; the end routine is queued to run after
    /// that turn's WaitForPlays.
    /// </summary>
    public void OnMatchEnd(MatchResult result)
    {
        CheckMatchStateIs(MatchLogicState.WaitingForSwapOrMatchEnd);
        _matchLogicState = MatchLogicState.Finished;
        QueueCoroutine(() => DoMatchEnd(result));
    }

    /// <summary>
    /// Plays no animation of its own; it only hands the result back to the controller.
    /// </summary>
    private IEnumerator DoMatchEnd(MatchResult result)
    {
        CheckAnimationStateIs(AnimationState.WaitingForSwapStartOrMatchEnd);
        _animationState = AnimationState.Finished;

        _controller.OnUIReadyToEndMatch(result);

        yield break;
    }
}
