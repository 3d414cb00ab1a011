/*
 * Runs one networked match from matchmaking to results as a state machine. Network callbacks, UI
 * events and callbacks from its Match move _state through WaitingForNetworkInitialization,
 * WaitingForReadyUp, InMatch, WaitingForUIReadyToFinish and Finished, and CheckStateIs throws on a
 * call made in the wrong state. After both players ready up, the server picks the deck seed and
 * both sides build a Match from it with opposite draw order. Local plays go into the Match and out
 * to the proxy as card ids, and incoming ids are fed into the Match. At the end the hoppers are
 * compared as poker hands and passed to the UI, analytics and the listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Provides network setup and Match control.
/// </summary>
public class MatchController : MatchListener,
                               NetworkProxyListener,
            UIListener
{
    public enum State
    {
        WaitingForNetworkInitialization,
        WaitingForReadyUp,
        InMatch,
        WaitingForUIReadyToFinish,
        Finished
    }

    /// <summary>
    /// Starts as WaitingForNetworkInitialization because that is the enum's first member and so its
    /// default value.
    /// </summary>
    private State _state;
    /// <summary>
    /// Set once the network is ready; the server picks the seed and draws first.
    /// </summary>
    private bool _isServer;
    private bool _playerReady, _opponentReady;
    private readonly UIController _inGameUI;
    private readonly PreGameUI _preGameUI;
    private readonly MatchControllerListener _listener;
    private readonly NetworkProxy _proxy;
    private RateAppController _rateAppController;
    private Match _match;
    /// <summary>
    /// Countdown shown while readying up; created when the opponent readies or the local player
    /// clicks ready.
    /// </summary>
    private Timer _autoReadyUpTimer;
    private RematchRequestController _rematchRequestController;

    float _matchmakingStartTime;
    /// <summary>
    /// Counts plays made with autoPick set, reported in the Duel_end event.
    /// </summary>
    int _autoPicks;

    public MatchController(MatchControllerListener listener, PreGameUI preGameUI, UIController matchUI, NetworkProxy proxy, RematchRequestController rrc, RateAppController rateAppController )
    {
        _listener = listener;
        _inGameUI = matchUI;
        _preGameUI = preGameUI;
        _proxy = proxy;

        _inGameUI.Initialize(this);
        _preGameUI.Initialize(OnReadyUpClicked, OnCancelMatchFindClicked, _listener.OnLocalPlayerLeftMatch);

        _rematchRequestController = rrc;

        // Unscaled time, so elapsed matchmaking time is measured in real seconds regardless of
        // Time.timeScale.
        _matchmakingStartTime = Time.unscaledTime;
        _autoPicks = 0;

        _rateAppController = rateAppController;
    }

    public void SetupSearchingCountdown( float timeForSearching )
    {
        // Add 3 seconds as wiggle room for the other player to join, since the timer is actually started after the opponent joins
        _preGameUI.CountingDownForOpponent( Timer.Create( timeForSearching + 3f, null ));
    }

	public void OnFailedToStartMatch(MatchStartFailureReason reason)
    {
        CheckStateIs(State.WaitingForNetworkInitialization);
        _state = State.Finished;

        _listener.OnFailedToStartMatch(reason);
    }

	public void OnFailedToFindOpponent()
    {
        // Passed straight through with no state check or change, unlike OnFailedToStartMatch.
        _listener.OnFailedToFindOpponent();
    }

    public void OnAutoplayFailed()
    {
        CheckStateIs(State.InMatch);
        _state = State.Finished;
        _listener.OnAutoplayFailed();
    }

    public void OnNetworkMatchReady(bool isServer)
    {
        CheckStateIs(State.WaitingForNetworkInitialization);
        _isServer = isServer;
        _state = State.WaitingForReadyUp;

        _listener.StopPlayerFindTimeoutCoroutine();

        // The opponent's side handles the message below in the FoundOpponent case and shows this
        // alias and win count.
        _inGameUI.OnMatchFound();
        _preGameUI.OnMatchFound();

        // Send data needed to initialize opponent's name and number of wins when we might start interacting with them
        _proxy.SendMessage(new GameMessage.FoundOpponentData()
        {
            opponentName = _proxy.PlayerAlias,
            numWins = LocalPlayerStats.Wins
        });

        // Seconds since construction, truncated to an int for the event.
        float timeElapsed = Time.unscaledTime - _matchmakingStartTime;
        Misara.SendEvent("Matchmaking_Player_End",
                              new Dictionary<string, object>() {
            {"time_elapsed", (int)timeElapsed},
        });
    }

	public bool CanPlay(CardDescriptor card)
    {
        // Every card is accepted here; Match enforces which plays are legal and throws
        // PlayException otherwise.
        return true;
    }

    public void OnReadyUpClicked()
    {
        if(_autoReadyUpTimer != null)
        {
        	_autoReadyUpTimer.Abort();
        	// Destroy is deferred to the end of the frame, so the field is cleared for the check below.
        	_autoReadyUpTimer = null;
        }
        	
        if (_playerReady)
        {
            return;
        }
        CheckStateIs(State.WaitingForReadyUp);
        _playerReady = true;
        _inGameUI.OnLocalPlayerClickedReady();
        // A countdown the opponent's ready started was aborted above, so a fresh ten-second one is
        // shown.
        if(!_autoReadyUpTimer) 
        {
            _autoReadyUpTimer = Timer.Create(10);
        }
        _preGameUI.OnLocalPlayerReady(_autoReadyUpTimer);
        // The server creates its Match before CheckBothReady, since starting needs _match.
        // Random.Range excludes its int maximum, so the seed is never int.MaxValue, the value the
        // client sends to mean it has no seed.
        if (_isServer)
        {
            int seed = UnityEngine.Random.Range(int.MinValue,int.MaxValue);
            CreateMatch(seed, true);
            CheckBothReady();
            GameMessage.ReadyUpData data = new GameMessage.ReadyUpData() { Seed = seed };
            _proxy.SendMessage(data);
        }
        else
        {
            // On the client _match exists only if the server's ReadyUp already arrived; otherwise
            // CheckBothReady does nothing yet because _opponentReady is still false.
            CheckBothReady();
            var data = new GameMessage.ReadyUpData() { Seed = int.MaxValue };
            _proxy.SendMessage(data);
        }
    }

    private void CheckBothReady()
    {
        // Runs from both the click and the message handler, so whichever ready arrives second
        // starts the match; Start(false) counts it in local stats.
        if (_playerReady && _opponentReady)
        {
            _state = State.InMatch;
            _match.Start(false);
        }
    }

    private void CreateMatch(int seed, bool localPlayerDrawsFirst)
    {
        _match = new Match(this, seed, localPlayerDrawsFirst);
    }

    public void OnDataReceived(GameMessage data)
    {
        switch (data.Type)
        {
            case GameMessage.MessageType.FoundOpponent:
            {
                // Sent by the other side from OnNetworkMatchReady.
                GameMessage.FoundOpponentData foundOpponentData = data as GameMessage.FoundOpponentData;
                _preGameUI.SetOpponentFields(foundOpponentData.opponentName,
                                             foundOpponentData.numWins);
                break;
            }
            case GameMessage.MessageType.ReadyUp:
                GameMessage.ReadyUpData readyUpData = data as GameMessage.ReadyUpData;
                CheckStateIs(State.WaitingForReadyUp);
                // A second ReadyUp from the same opponent is rejected rather than restarting
                // anything.
                if (_opponentReady)
                {
                    throw new Exception("Opponent readying up multiple times");
                }
                _opponentReady = true;
                if (_isServer)
                {
                    // The server expects the int.MaxValue marker, and the client expects a real
                    // seed, which it uses to build its Match with the opposite draw order.
                    if (readyUpData.Seed != int.MaxValue)
                    {
                        throw new Exception("Both players trying to determine seed");
                    }
                }
                else
                {
                    if (readyUpData.Seed == int.MaxValue)
                    {
                        throw new Exception("Neither player trying to determine seed");
                    }
                    CreateMatch(readyUpData.Seed, false);
                }

                // Replaces any countdown already running with a fresh ten-second one.
                _autoReadyUpTimer = Timer.Create(10);
                _inGameUI.OnOpponentClickedReady();
                _preGameUI.OnOpponentReady(_autoReadyUpTimer);
                CheckBothReady();
                break;
            case GameMessage.MessageType.Play:
                CheckStateIs(State.InMatch);
                GameMessage.PlayData playData = (GameMessage.PlayData)data;
                // Match checks that the card is in the opponent's hand and that the play is in
                // turn, throwing PlayException otherwise.
                _match.OpponentPlay(playData.cardId);
                break;
            case GameMessage.MessageType.RematchMessage:
            {
                GameMessage.RematchMessage rematchData = data as GameMessage.RematchMessage;
                Debug.Log("Rematch message signal received: " + rematchData.signal);
                // Rematch signals go straight to the rematch controller with no state check.
                _rematchRequestController.OnDataReceived(rematchData.signal);
                break;
            }
        }
    }

    public void OnConnectionLost()
    {
        // Losing the connection before the network match was set up falls back to a match against
        // the AI, so the state jumps straight to InMatch.
        if (_state == State.WaitingForNetworkInitialization)
        {
            _state = State.InMatch;
            _listener.AutoConnectToAI();
        }
        else
        {
            CheckStateIs(State.InMatch);
            _state = State.Finished;
            _listener.OnConnectionLost();
        }
    }

    public void OnOpponentDisconnected()
    {
        // A repeat call in Finished is accepted; WaitingForNetworkInitialization and
        // WaitingForUIReadyToFinish throw.
        if (_state == State.InMatch || _state == State.WaitingForReadyUp || _state == State.Finished)
        {
            _state = State.Finished;
            _listener.OnOpponentDisconnected();
        }
        else
        {
            throw new Exception("Invalid state change from " + _state);
        }
    }

    public void OnExit()
    {
        _listener.StopPlayerFindTimeoutCoroutine();

        _inGameUI.OnExit();
        _preGameUI.OnExit();
    }

    public void OnLocalPlayerLeftMatch()
    {
        _listener.OnLocalPlayerLeftMatch();
    } 

    public void Play(CardDescriptor card, bool autoPick=false)
    {
        // Counted only after LocalPlayerPlay returns, so a rejected play that throws is not
        // counted.
        _match.LocalPlayerPlay(card);
        if (autoPick)
        {
            _autoPicks += 1;
        }
    }

    public void OnOpponentPlayedCard()
    {
        _inGameUI.OnOpponentPlayedCard();
    }

    public void OnLocalPlayerPlayedCard(CardDescriptor cardPlayed, CardDescriptor replacementCard)
    {
        // Match makes this call before any refill, swap or end callback, so the opponent is sent
        // the play id before this side moves on.
        _inGameUI.OnCardPlayed(cardPlayed, replacementCard);
        var play = new GameMessage.PlayData() { cardId = cardPlayed.Id };
        _proxy.SendMessage(play);
    }

    public void OnDeal(CardDescriptor[] playerHand)
    {
        CoroutineSpecialist.StartNew(OnDealRoutine(playerHand));
    }

    private IEnumerator OnDealRoutine(CardDescriptor[] playerHand)
    {
        // Scene cameras are enabled first, and the hand reaches the in-game UI only after the
        // pre-game UI's OnMatchStart coroutine finishes.
        foreach ( var cam in Showdown.Instance.sceneCameras )
        {
            cam.enabled = true;
        }

        // Show results from previous match, if any
        yield return _preGameUI.OnMatchStart( );

        _inGameUI.OnDeal(playerHand);
    }

    public void OnSwap(CardDescriptor[] playerHand)
    {
        _inGameUI.SwapCards(playerHand);
    }

    public void OnMatchEnd(CardDescriptor[] playerHopper, CardDescriptor[] opponentHopper)
    {
        CheckStateIs(State.InMatch);
        // The UI must later call OnUIReadyToEndMatch to reach Finished.
        _state = State.WaitingForUIReadyToFinish;

        _proxy.OnMatchEnd();

        var thisPlayersHand = new PokerHand(playerHopper);
        var otherPlayersHand = new PokerHand(opponentHopper);
        // Result comes from comparing this player's five hopper cards against the opponent's as
        // poker hands.
        var result = new MatchResult
        {
            Result = thisPlayersHand.CompareTo(otherPlayersHand),
            PlayerHopper = playerHopper,
            OpponentHopper = opponentHopper,
            Rewards = new List<MatchReward>()
        };

        // Passed by ref so the betting logic can change the result, including BetReward, before
        // the UI and analytics read it.
        GoldBettingLogic.ActOnMatchResult(ref result);

        _inGameUI.OnMatchEnd( result );

        PokerHand.ComparisonResult matchResult = result.Result;
        MatchTypes matchType = _proxy.MatchType();

        if ( _rateAppController )
        {
            _rateAppController.AddGame();
            _rateAppController.SetLastResult(matchResult);

            if ( matchResult == PokerHand.ComparisonResult.Win )
            {
                _rateAppController.AddWin();
            }
        }

        #region Analytics
        Dictionary<string, object> eventProps = new Dictionary<string, object>();
        eventProps.Add("result", matchResult.ToString());
        eventProps.Add("autopicks", _autoPicks);
        eventProps.Add("matches_played", LocalPlayerStats.MatchesPlayed);
        eventProps.Add("match_type", matchType.ToString());
        if(result.BetReward.HasValue)
        {
            // Logged as an absolute value, so a negative RewardValue records the same amount as a
            // positive one.
            eventProps.Add("amount_bet", Math.Abs(result.BetReward.Value.RewardValue));
        }
        Misara.SendEvent("Duel_end", eventProps);

        // Offline matches send the same properties a second time under a separate event name.
        if(matchType == MatchTypes.Offline)
        {
            Misara.SendEvent("AI_Duel_end", eventProps);
        }

        #endregion
    }

    public void OnUIReadyToEndMatch( MatchResult result )
    {
        CheckStateIs(State.WaitingForUIReadyToFinish);
        _state = State.Finished;
        _listener.ShowResults(result);
    }

    public void OnCancelMatchFindClicked()
    {
        // Only valid before the network match is ready; _state is left unchanged here.
        CheckStateIs(State.WaitingForNetworkInitialization);

        _proxy.CancelMatchFind();

        float timeElapsed = Time.unscaledTime - _matchmakingStartTime;
        Misara.SendEvent("Matchmaking_Cancelled",
                              new Dictionary<string, object>() {
            {"time_elapsed", (int)timeElapsed},
        });
    }

    private void CheckStateIs(State state)
    {
        // Throws without changing _state, so the caller's transition and everything after it are
        // skipped.
        if (_state != state)
        {
            throw new Exception("Invalid state change from \"" + _state + "\" to \"" + state + "\"");
        }
    }
}
