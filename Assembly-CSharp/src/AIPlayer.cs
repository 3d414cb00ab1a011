/*
 * Plays one side of a match automatically. It owns its own Match instance, and each time that
 * Match deals or swaps it a hand, it waits one to two seconds, picks a card, plays it into its
 * Match and sends the card's id out through the proxy. Cards from the other side arrive by id
 * through OpponentPlay. Card choice prefers a Number already among its recorded picks, then one
 * from the hand it held on the previous pick, then the highest Number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// AI playee. Exhibits like a normal MatchController by implementing its interfaces.
/// </summary>
public class AIPlayer : MatchListener
{
    private Match _match;
    /// <summary>
    /// Up to five of this player's own picks; once full, each new pick overwrites a random entry
    /// instead of growing the list.
    /// </summary>
    private readonly List<CardDescriptor> _hopperCards;
    /// <summary>
    /// Copy of the hand given to the previous PickCard call, including the card picked from it;
    /// null until the first pick of a match.
    /// </summary>
    private CardDescriptor[] _lastHand;
    private readonly AiMultiplayerProxy _proxy;

    public AIPlayer(AiMultiplayerProxy proxy)
    {
        _proxy = proxy;
        _hopperCards = new List<CardDescriptor>();
    }

    public CardDescriptor PickCard(CardDescriptor[] hand)
    {
        CardDescriptor pick = null;

        // Try to pair up with the hopper
        pick = PickHighestPair(hand, _hopperCards.ToArray());
        // Wasn't able to pair with hopper, try pairing with last hand
        if (pick == null && _lastHand != null)
        {
            pick = PickHighestPair(hand, _lastHand);
        }
        // Can't pair, just pick anything
        if (pick == null)
        {
            // Reached only when neither source yields a pairing card.
            pick = PickHighest(hand);
        }
        if (_hopperCards.Count >= 5)
        {
            _hopperCards[UnityEngine.Random.Range(0, _hopperCards.Count)] = pick;
        }
        else
        {
            _hopperCards.Add(pick);
        }
        // Cloned because Match keeps nulling and refilling the very array it passed in, so a
        // stored reference would change under this player.
        _lastHand = (CardDescriptor[])hand.Clone();
        return pick;
    }

    private static CardDescriptor PickHighest(CardDescriptor[] hand)
    {
        // Ties in Number keep hand order because OrderByDescending is stable; an empty hand throws
        // because element 0 is read directly.
        return hand.OrderByDescending(cd => cd.Number).ToArray()[0];
    }

    private static CardDescriptor PickHighestPair(CardDescriptor[] handToPickFrom, CardDescriptor[] handToPairWith)
    {
        if (handToPairWith.Length == 0)
        {
            return null;
        }

        // Example: hand Numbers {3, 7, 9} against {7, 9, 2} give pairs {7, 9}, and the card with 9
        // is returned.
        var pairs = handToPickFrom.Where(cd => handToPairWith.Any(_cd => _cd.Number == cd.Number)).ToArray();

        if (pairs.Length == 0)
        {
            return null;
        }

        return pairs.OrderByDescending(cd => cd.Number).ToArray()[0];
    }

    public void StartMatch( int seed )
    {
        // Passing false for localPlayerDrawsFirst gives this side's player the second five cards
        // of the seeded deck.
        _match = new Match(this, seed, false);
        _match.Start(true);
        // The reset happens after Start, which still precedes the first pick because Play waits at
        // least a second before calling PickCard.
        _lastHand = null;
        _hopperCards.Clear();
        _waitingForInitialDraw = true;
    }

    public void OpponentPlay(int cardId)
    {
        _match.OpponentPlay(cardId);
    }

    /// <summary>
    /// Lets only the first deal start a play; every later hand arrives through OnSwap.
    /// </summary>
    private bool _waitingForInitialDraw = true;

    public void OnDeal(CardDescriptor[] playerHand)
    {
        Debug.Log("AIPlayer.OnDeal");
        if (_waitingForInitialDraw)
        {
            _waitingForInitialDraw = false; 
            Job.make(Play(playerHand));
        }
    }

    public void OnSwap(CardDescriptor[] playerHand)
    {
        Job.make(Play(playerHand));
    }

    /// <summary>
    /// Playing into the Match can call OnSwap synchronously, which queues the next Play; that new
    /// coroutine waits its own delay, so this play's id is sent before the next pick.
    /// </summary>
    IEnumerator Play(CardDescriptor[] hand)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        var play = PickCard(hand);
        _match.LocalPlayerPlay(play);
        _proxy.SendAIPlay(play.Id);
    }

    public void OnMatchEnd(CardDescriptor[] playerHopper, CardDescriptor[] opponentHopper)
    {

    }

    public void OnLocalPlayerPlayedCard(CardDescriptor cardPlayed, CardDescriptor replacementCard)
    {
        
    }

    public void OnOpponentPlayedCard()
    {
        
    }
}
