/*
 * Keeps the state of one two-player match and enforces its turn order. Both sides build the deck
 * from the same seed, and the localPlayerDrawsFirst flag decides which hand takes the first five
 * cards, so two instances with opposite flags deal identical cards to the same people. Each play
 * moves a card from a hand into that player's hopper slot for the current turn. Once both hoppers
 * hold a card for that turn, the hands are refilled and swapped, and after the fifth turn the
 * listener receives both hoppers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds the logic for managing state of a Matchshow down match.
/// </summary>
public class Match
{
    private const int HandSize = 5;
    private readonly CardDescriptor[] _deck;
    /// <summary>
    /// Index of the next undealt card; a match draws 12 cards in Start and 2 more after each of the
    /// first three turns, 18 in all.
    /// </summary>
    private int _deckPointer;
    /// <summary>
    /// Slot i holds the card played on turn i, so the first null slot is that player's current
    /// turn.
    /// </summary>
    private readonly CardDescriptor[] _playerHopper = new CardDescriptor[HandSize];
    private readonly CardDescriptor[] _opponentHopper = new CardDescriptor[HandSize];
    /// <summary>
    /// Card dealt ahead of time to refill the hand after the current turn; null once the last
    /// refill has been used.
    /// </summary>
    private CardDescriptor _nextLocalPlayerDraw;
    private CardDescriptor _nextOpponentDraw;
    private CardDescriptor[] _playerHand;
    private CardDescriptor[] _opponentHand;
    private readonly bool _localPlayerDrawsFirst;
    private readonly MatchListener _controller;

    public Match(MatchListener controller, int seed, bool localPlayerDrawsFirst)
    {
        _controller = controller;
        _deck = CardDescriptor.CreateShuffledDeck(seed);
        _localPlayerDrawsFirst = localPlayerDrawsFirst;
    }

    /// <summary>
    /// Called only from Start, right after LocalPlayerStats.AddMatchPlayed.
    /// </summary>
    private void SendMatchStartedAnalyticsEvent()
    {
        int matchesPlayed = LocalPlayerStats.MatchesPlayed;

        string eventName = "Matches_started_";
        // Counts up to 10 each send an event; 11 to 29 send only on multiples of 5, 30 to 99 only
        // on multiples of 10, exactly 100 sends a 100_plus event, and above 100 nothing is sent.
        // Example: 20 sends Matches_started_20, while 23 sends nothing.
        if (matchesPlayed <= 10)
        {
            eventName += matchesPlayed.ToString();

            Dictionary<string, object> eventProps = new Dictionary<string, object>();
            eventProps.Add("matches_started", matchesPlayed);

            Misara.SendEvent(eventName, eventProps);
        }
        else if ( (matchesPlayed > 10) && (matchesPlayed < 30) )
        {
            //only 5 
			if(matchesPlayed % 5 == 0)
            {
            eventName += matchesPlayed.ToString();

            Dictionary<string, object> eventProps = new Dictionary<string, object>();
            eventProps.Add("matches_started", matchesPlayed);
			
            Misara.SendEvent(eventName, eventProps);
            }
        }
        else if((matchesPlayed >= 30) && (matchesPlayed < 100))
        {
            //only 10
            if(matchesPlayed % 10 == 0)
            {
                eventName += matchesPlayed.ToString();

                Dictionary<string, object> eventProps = new Dictionary<string, object>();
                eventProps.Add("matches_started", matchesPlayed);

                Misara.SendEvent(eventName, eventProps);
            }
        }
        else if(matchesPlayed == 100)
        {
            eventName += "100_plus";

            Dictionary<string, object> eventProps = new Dictionary<string, object>();
            eventProps.Add("matches_started", "100_plus");

            Misara.SendEvent(eventName, eventProps);
        }
    }
    /// <summary>
    /// Starts the match, drawing and sending the hands of cards
    /// </summary>
    public void Start(bool iAmAI)
    {
        // The AI's own Match passes true, so its matches are kept out of local stats and
        // analytics.
        if (!iAmAI)
        {
            LocalPlayerStats.AddMatchPlayed();
            SendMatchStartedAnalyticsEvent();
        }

        _playerHand = new CardDescriptor[HandSize];
        _opponentHand = new CardDescriptor[HandSize];

        // Example with one seed: the side passing true takes cards 0 to 4 for its player, 5 to 9
        // for its opponent, then 10 and 11 as next draws; the side passing false takes 0 to 4 for
        // its opponent and 10 as its opponent's next draw, so both agree on who holds what.
        if (_localPlayerDrawsFirst)
        {
            for (int i = 0; i < HandSize; i++)
            {
                _playerHand[i] = Draw();
            }
            for(int i = 0; i < HandSize; i++)
            {
                _opponentHand[i] = Draw();
            }

            _nextLocalPlayerDraw = Draw();
            _nextOpponentDraw = Draw();
        }
        else
        {
            for (int i = 0; i < HandSize; i++)
            {
                _opponentHand[i] = Draw();
            }
            for (int i = 0; i < HandSize; i++)
            {
                _playerHand[i] = Draw();
            }

            _nextOpponentDraw = Draw();
            _nextLocalPlayerDraw = Draw();
        }

        // The listener gets the live hand array, which later plays and refills modify.
        _controller.OnDeal(_playerHand);
    }

	[System.Serializable]
    public class PlayException : Exception
    {
		public PlayException (string message)
			: base(message)
		{
		}
        /// <summary>
        /// Serialization constructor used when the exception is deserialized.
        /// </summary>
        protected PlayException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Called by the proxy when the local player played a card
    /// </summary>
    public void LocalPlayerPlay(CardDescriptor card)
    {
        // The opponent's first empty hopper slot is passed so TryPlay can reject a play that would
        // put this player ahead.
        int turnJustPlayed = TryPlay(card, _playerHand, _playerHopper, FirstIndexOf(_opponentHopper, null));
        // The listener hears of the play before any refill, swap or end callback; the replacement
        // card is null on the final turn.
        _controller.OnLocalPlayerPlayedCard(card, _nextLocalPlayerDraw);

        CheckForDrawOrEnd(turnJustPlayed);
    }

    /// <summary>
    /// Called by the match proxy when the opponent triggered play a card
    /// </summary>
    public void OpponentPlay(int cardId)
    {
        // A card missing from the opponent's hand or played out of turn throws PlayException from
        // TryPlay before the listener is called.
        int turnJustPlayed = TryPlay(CardDescriptor.GetCardById(cardId),_opponentHand,_opponentHopper, FirstIndexOf(_playerHopper, null));

        _controller.OnOpponentPlayedCard();

        CheckForDrawOrEnd(turnJustPlayed);
    }

    private CardDescriptor Draw()
    {
        // No bounds check: the draw schedule uses 18 cards, and a deck shorter than that throws
        // IndexOutOfRangeException.
        return _deck[_deckPointer++];
    }

    // Checks current state and calls the controller appropriately
    private void CheckForDrawOrEnd(int turnJustPlayed)
    {
        // True when both players have filled this turn's slot, meaning the round is complete; if
        // only one has played, nothing happens until the other does.
        bool matchIsOver = _playerHopper[turnJustPlayed] != null && _opponentHopper[turnJustPlayed] != null;
        if (matchIsOver)
        {
            // Turn index 4 is the fifth and last, so the match ends there without redrawing.
            if (turnJustPlayed == (HandSize - 1))
            {
                _controller.OnMatchEnd(_playerHopper, _opponentHopper);
            }
            else
            {
                // Redraws
                int redrawToPlayerIndex = FirstIndexOf(_playerHand, null);
                // Each hand has one gap from the card just played, found as its first null slot.
                int redrawToOpponentIndex = FirstIndexOf(_opponentHand, null);
                _playerHand[redrawToPlayerIndex] = _nextLocalPlayerDraw;
                _opponentHand[redrawToOpponentIndex] = _nextOpponentDraw;
                // Refills happen after turns 0 to 3, but turn 3's refill cards were drawn after
                // turn 2, so new cards are drawn only after turns 0, 1 and 2, and after turn 3 the
                // pending draws are cleared.
                if (turnJustPlayed < (HandSize - 2))
                {
                    if (_localPlayerDrawsFirst)
                    {
                        _nextLocalPlayerDraw = Draw();
                        _nextOpponentDraw = Draw();
                    }
                    else
                    {
                        _nextOpponentDraw = Draw();
                        _nextLocalPlayerDraw = Draw();
                    }
                }
                else
                {
                    _nextOpponentDraw = _nextLocalPlayerDraw = null;
                }

                // Throws if any slot is still empty, which happens only if a hand had more than
                // one gap or a pending draw was null.
                foreach (var item in _opponentHand)
                {
                    if (item == null)
                    {
                        throw new NullReferenceException();
                    }
                }

                foreach (var item in _playerHand)
                {
                    if (item == null)
                    {
                        throw new NullReferenceException();
                    }
                }

                // After every completed round but the last, each player continues with the other's
                // hand.
                SwapHands();
            }
        }
    }

    private void SwapHands()
    {
        var temp = _playerHand;
        _playerHand = _opponentHand;
        _opponentHand = temp;
        _controller.OnSwap(_playerHand);
    }

    // Returns the index of the hopper this was played on
    private static int TryPlay(CardDescriptor card, CardDescriptor[] hand, CardDescriptor[] hopper, int turnOpponentIsOn /* For assertion */)
    {
        int i = FirstIndexOf(hand, card);
        if (i >= 0)
        {
            int currentTurn = FirstIndexOf(hopper, null);
            // A player may fill a slot only up to the turn the opponent is on, or the last slot
            // once the opponent's hopper is full (-1). Example: with both on turn 2, a play fills
            // slot 2; a second play before the opponent's gives currentTurn 3 against 2 and
            // throws.
            if (currentTurn >= 0 && ((turnOpponentIsOn == -1 && currentTurn == HandSize - 1) || currentTurn <= turnOpponentIsOn))
            {
                hopper[currentTurn] = card;
                hand[i] = null;
                return currentTurn;
            }
            throw new PlayException("Trying to play card for turn " + currentTurn + " but opponent is on turn " + turnOpponentIsOn);
        }
        throw new PlayException("Trying to play card " + card + " but it is not in hand");
    }

    /// <summary>
    /// Compares with ==, so passing null finds the first empty slot; returns -1 when nothing
    /// matches.
    /// </summary>
    private static int FirstIndexOf(CardDescriptor[] array, CardDescriptor card)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == card)
            {
                return i;
            }
        }
        return -1;
    }
}
