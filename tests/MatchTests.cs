/*
 * Plays whole matches between two Match objects joined as the game joins them, with every play
 * made locally on one side and mirrored by card id on the other. Side records each MatchListener
 * callback. From these records the tests check that the two hands change places after each turn,
 * that the final cards agree on both sides, and that illegal plays throw PlayException without
 * changing either Match.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class MatchTests : FreshEngineTest
{
    /// <summary>
    /// Hands and end cards are cloned, so a hand saved earlier keeps the cards reported at that
    /// time; Replacement keeps only the latest value.
    /// </summary>
    sealed class Side : MatchListener
    {
        public Match Match;
        public CardDescriptor[] Hand, Mine, Theirs;
        public CardDescriptor Replacement;
        public readonly List<CardDescriptor> Plays = new List<CardDescriptor>();
        public int Swaps, OpponentPlays;
        public void OnDeal(CardDescriptor[] hand) => Hand = (CardDescriptor[])hand.Clone();
        public void OnSwap(CardDescriptor[] hand) { Hand = (CardDescriptor[])hand.Clone(); Swaps++; }
        public void OnMatchEnd(CardDescriptor[] mine, CardDescriptor[] theirs) { Mine = (CardDescriptor[])mine.Clone(); Theirs = (CardDescriptor[])theirs.Clone(); }
        public void OnLocalPlayerPlayedCard(CardDescriptor played, CardDescriptor replacement) { Plays.Add(played); Replacement = replacement; }
        public void OnOpponentPlayedCard() => OpponentPlays++;
    }

    // As the game joins them: the server's controller draws first and counts the match, the AI does neither.
    static (Side, Side) Start(int seed)
    {
        Side server = new Side(), ai = new Side();
        server.Match = new Match(server, seed, true);
        ai.Match = new Match(ai, seed, false);
        // Start(false) counts the match and Start(true) does not, so MatchesPlayed reaches 1.
        server.Match.Start(false);
        ai.Match.Start(true);
        return (server, ai);
    }

    // What each play message does: the local Match, then the peer's.
    static void Play(Side from, Side to, CardDescriptor card)
    {
        from.Match.LocalPlayerPlay(card);
        to.Match.OpponentPlay(card.Id);
    }

    /// <summary>
    /// Skips null entries in the hand.
    /// </summary>
    static CardDescriptor Any(Side s) => s.Hand.First(c => c != null);

    /// <summary>
    /// Sorted ids compare hands by content, ignoring slot order.
    /// </summary>
    static int[] Ids(IEnumerable<CardDescriptor> cards) => cards.Select(c => c.Id).OrderBy(i => i).ToArray();

    [Fact]
    public void WholeMatch_MirroredHandsSwapFourTimesAndEndWithBothHoppers()
    {
        var (a, b) = Start(1234);
        Assert.Equal(1, LocalPlayerStats.MatchesPlayed);
        Assert.Empty(a.Hand.Intersect(b.Hand));
        for (int turn = 0; turn < 5; turn++)
        {
            // Saved before the plays because the swap replaces both hands.
            CardDescriptor[] aHand = a.Hand, bHand = b.Hand;
            CardDescriptor aCard = Any(a), bCard = Any(b);
            if (turn % 2 == 0) { Play(a, b, aCard); Play(b, a, bCard); }   // either side may open a turn
            else { Play(b, a, bCard); Play(a, b, aCard); }
            // No swap follows the fifth turn, which ends the match, so the check stops after turn
            // 4.
            if (turn < 4)
            {
                // Each side now holds the hand the other just played from, refilled by the other's replacement.
                Assert.Equal(Ids(bHand.Where(c => c != bCard).Append(b.Replacement)), Ids(a.Hand));
                Assert.Equal(Ids(aHand.Where(c => c != aCard).Append(a.Replacement)), Ids(b.Hand));
            }
        }
        Assert.Equal((4, 4, 5, 5), (a.Swaps, b.Swaps, a.OpponentPlays, b.OpponentPlays));
        // The final play gets no replacement.
        Assert.Null(a.Replacement);
        Assert.Equal(a.Plays, a.Mine);
        Assert.Equal(b.Plays, b.Mine);
        Assert.Equal(a.Mine, b.Theirs);
        Assert.Equal(b.Mine, a.Theirs);
        // Ten distinct cards across both final hands mean no card was played twice.
        Assert.Equal(10, a.Mine.Concat(a.Theirs).Distinct().Count());
    }

    [Fact]
    public void IllegalPlays_ThrowPlayException_AndChangeNothing()
    {
        var (a, b) = Start(99);
        Play(a, b, Any(a));
        CardDescriptor next = a.Hand.Last(c => c != null);
        Assert.Throws<Match.PlayException>(() => a.Match.LocalPlayerPlay(next));   // a turn ahead of the opponent
        // b has already taken a's first card, so a second card from a is also a turn ahead.
        Assert.Throws<Match.PlayException>(() => b.Match.OpponentPlay(next.Id));
        // A card outside b's hand is refused both as b's own play and as the play a receives for
        // b.
        CardDescriptor notHeld = CardDescriptor.CreateOrderedDeck().First(c => !b.Hand.Contains(c));
        Assert.Throws<Match.PlayException>(() => b.Match.LocalPlayerPlay(notHeld));
        Assert.Throws<Match.PlayException>(() => a.Match.OpponentPlay(notHeld.Id));
        // The refused calls recorded nothing.
        Assert.Equal((1, 0), (a.Plays.Count, a.OpponentPlays));

        // The match then finishes normally, so neither Match was left out of step.
        Play(b, a, Any(b));
        for (int turn = 1; turn < 5; turn++)
        {
            Play(a, b, Any(a));
            Play(b, a, Any(b));
        }
        Assert.Equal(a.Mine, b.Theirs);
        Assert.Throws<Match.PlayException>(() => a.Match.LocalPlayerPlay(a.Hand.First(c => c != a.Plays.Last())));   // a held card, after the end
    }
}
