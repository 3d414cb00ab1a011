/*
 * Checks PokerHand on five-card hands written as short text: which rank it finds, how many cards
 * score, and how two hands compare. Hands compare first by rank, then card by card from the
 * highest down. The ace counts high except in the ace-low straight, which is the lowest straight
 * and never a royal flush.
 */
using System.Linq;
using Xunit;
using static PokerHand;

public class PokerHandTests : FreshEngineTest
{
    // "AH TS 2C" : number (A23456789TJQK) then suit (HSCD).
    static CardDescriptor[] Cards(string text) => text.Split(' ').Select(c => CardDescriptor.GetCard(
        (CardDescriptor.Numbers)"A23456789TJQK".IndexOf(c[0]), (CardDescriptor.Suits)"HSCD".IndexOf(c[1]))).ToArray();

    [Theory]
    [InlineData("2H 5S 9C JD KH", PokerHandRank.HighCard, 1)]
    [InlineData("QH KS AC 2D 3H", PokerHandRank.HighCard, 1)] // no wrap-around straight
    [InlineData("9H 9S 2C 5D KH", PokerHandRank.Pair, 2)]
    [InlineData("9H 9S 2C 2D KH", PokerHandRank.TwoPairs, 4)]
    [InlineData("9H 9S 9C 2D KH", PokerHandRank.ThreeOfAKind, 3)]
    [InlineData("5H 6S 7C 8D 9H", PokerHandRank.Straight, 5)]
    [InlineData("KH AS TC QD JH", PokerHandRank.Straight, 5)] // ace high
    [InlineData("3H AS 5C 2D 4H", PokerHandRank.Straight, 5)] // ace low
    [InlineData("2H 5H 9H JH KH", PokerHandRank.Flush, 5)]
    [InlineData("9H 9S 9C 2D 2H", PokerHandRank.FullHouse, 5)]
    [InlineData("9H 9S 9C 9D 2H", PokerHandRank.FourOfAKind, 4)]
    [InlineData("9C 5C 6C 8C 7C", PokerHandRank.StraightFlush, 5)]
    [InlineData("AS 2S 3S 4S 5S", PokerHandRank.StraightFlush, 5)] // ace low is no royal flush
    [InlineData("TD JD QD KD AD", PokerHandRank.RoyalFlush, 5)]
    public void RecognisesEachRank(string hand, PokerHandRank rank, int scoring)
    {
        // ScoringCards holds just the cards that make the rank: 1 for a high card, 2 for a pair, 3
        // for three of a kind, 4 for two pairs or four of a kind, and all 5 otherwise.
        var ph = new PokerHand(Cards(hand));
        Assert.Equal(rank, ph.Rank);
        Assert.Equal(scoring, ph.ScoringCards.Count);
    }

    [Fact]
    public void HighCardScoresTheAce()
    {
        // Ace comes first in the number order that Cards indexes, so picking it over the 9 shows
        // the hand treats it as the top card.
        Assert.Equal(CardDescriptor.Numbers.Ace, new PokerHand(Cards("AH 3S 5C 7D 9H")).ScoringCards.Single().Number);
    }

    [Theory]
    [InlineData("2H 2S 4C 6D 8H", "AH KS QC JD 9H", ComparisonResult.Win)]  // rank first
    [InlineData("AH 3S 5C 7D 9H", "KH QS JC 8D 9C", ComparisonResult.Win)]  // ace is the top card
    [InlineData("KH 9S 7C 5D 2H", "KS 9C 7D 4H 2S", ComparisonResult.Win)]  // down to the second card
    [InlineData("KH 9S 7C 5D 3H", "KS 9C 7D 5H 2S", ComparisonResult.Win)]  // and the last
    [InlineData("KH KS 2C 3D 4H", "QH QS AC JD 9H", ComparisonResult.Win)]  // the pair before kickers
    [InlineData("KH KS 2C 2D 3H", "QH QS JC JD AH", ComparisonResult.Win)]  // top pair first
    [InlineData("2H 2S 2C AD AH", "3H 3S 3C KD KH", ComparisonResult.Loss)] // the three decides a full house
    [InlineData("AH 2S 3C 4D 5H", "2C 3S 4C 5D 6H", ComparisonResult.Loss)] // ace-low is the lowest straight
    [InlineData("TH JS QC KD AH", "9C TS JC QD KH", ComparisonResult.Win)]
    [InlineData("KH 9S 7C 5D 3H", "KS 9C 7D 5H 3S", ComparisonResult.Draw)]
    public void ComparesRankThenCardsFromTheTop(string mine, string theirs, ComparisonResult expected)
    {
        PokerHand a = new PokerHand(Cards(mine)), b = new PokerHand(Cards(theirs));
        // For example, KH 9S 7C 5D 3H against KS 9C 7D 5H 2S ties through four cards and wins on
        // the 3 over the 2.
        Assert.Equal(expected, a.CompareTo(b));
        // Swapping the hands must swap Win and Loss and keep Draw.
        Assert.Equal(expected == ComparisonResult.Draw ? expected : expected == ComparisonResult.Win ? ComparisonResult.Loss : ComparisonResult.Win, b.CompareTo(a));
    }
}
