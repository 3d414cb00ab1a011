/*
 * Drives GoldBettingLogic over LocalPlayerStats. TryPlaceBet moves a tier's stake out of the
 * player's gold into the kitty. ActOnMatchResult empties the kitty according to the result, counts
 * a win and can add a tier bonus. The base class resets prefs first, so the wins and gold set by
 * Stats are the whole starting record.
 */
using System.Collections.Generic;
using Xunit;
using static PokerHand;

public class GoldBettingLogicTests : FreshEngineTest
{
    static void Stats(int wins, int gold)
    {
        for (int i = 0; i < wins; i++) LocalPlayerStats.AddWin();
        LocalPlayerStats.AddGold((uint)gold);
    }

    /// <summary>
    /// ActOnMatchResult writes BetReward and adds to Rewards through the ref parameter, and the
    /// settled copy is returned.
    /// </summary>
    static MatchResult Settle(ComparisonResult outcome, bool tutorial = false)
    {
        var result = new MatchResult { Result = outcome, Rewards = new List<MatchReward>(), IsTutorial = tutorial };
        GoldBettingLogic.ActOnMatchResult(ref result);
        return result;
    }

    [Theory]
    [InlineData(ComparisonResult.Win, false, 105, 3, 5)]   // the kitty (twice the stake) is paid
    [InlineData(ComparisonResult.Win, true, 105, 3, 0)]    // paid, but shown as no reward in the tutorial
    [InlineData(ComparisonResult.Loss, false, 95, 2, -5)]  // the stake is lost
    [InlineData(ComparisonResult.Draw, false, 100, 2, 0)]  // the stake comes back
    public void BetIsSettledByTheResult(ComparisonResult outcome, bool tutorial, int gold, int wins, int shown)
    {
        Stats(2, 100);
        // Tier 1 stakes 5, so 100 - 5 = 95 gold is left and the kitty holds 10.
        Assert.True(GoldBettingLogic.TryPlaceBet(1));
        Assert.Equal((95, 10), (LocalPlayerStats.Gold, GoldBettingLogic.CurrentKitty));
        MatchResult result = Settle(outcome, tutorial);
        // A win adds the 10 to 95 for 105 and counts a third win, a loss leaves 95, and a draw
        // returns the 5 for 100.
        Assert.Equal((gold, wins, 0), (LocalPlayerStats.Gold, LocalPlayerStats.Wins, GoldBettingLogic.CurrentKitty));
        Assert.Equal(shown, result.BetReward.Value.RewardValue);
        Assert.Empty(result.Rewards);
    }

    [Theory]
    [InlineData(0, 5)]   // the first win unlocks the 5 gold tier
    [InlineData(4, 50)]  // two tiers need 5 wins: the later one is paid
    [InlineData(999, 10000)]
    public void WinThatUnlocksATierPaysItsAmount(int winsBefore, int bonus)
    {
        Stats(winsBefore, 100);
        GoldBettingLogic.TryPlaceBet(0);
        // Tier 0 stakes 1, so the win alone gives 100 - 1 + 2 = 101. The bonus is the single
        // Rewards entry, separate from BetReward.
        MatchReward reward = Assert.Single(Settle(ComparisonResult.Win).Rewards);
        Assert.Equal((RewardType.TierUpgrade, bonus), (reward.type, reward.RewardValue));
        Assert.Equal(101 + bonus, LocalPlayerStats.Gold);
    }

    [Theory]
    [InlineData(0, 0, 0, 0)]
    [InlineData(5, 49, 3, 2)]
    [InlineData(9, 100, 3, 4)]
    [InlineData(1000, 10000, 10, 10)]
    public void TiersNeedTheWinsAndTheGold(int wins, int gold, int unlocked, int affordable)
    {
        Stats(wins, gold);
        // With 5 wins and 49 gold, tier 3 is unlocked but tier 2 is the highest affordable.
        Assert.Equal((unlocked, affordable), (GoldBettingLogic.GetHighestUnlockedBetIndex(), GoldBettingLogic.GetHighestAffordableBetIndex()));
        // Only tiers at or below both indices count, and only with some gold, so with 0 gold not
        // even tier 0 is available.
        for (int i = 0; i < GoldBettingLogic.BettingTiers.Length; i++)
            Assert.Equal(i <= unlocked && i <= affordable && gold > 0, GoldBettingLogic.IsBetIndexAvailable(i));
    }

    [Fact]
    public void BetAboveTheGoldIsRefusedAndTakesNothing()
    {
        Stats(0, 4);
        int kitty = GoldBettingLogic.CurrentKitty;
        // Tier 1's stake of 5 exceeds the 4 gold held.
        Assert.False(GoldBettingLogic.TryPlaceBet(1));
        Assert.Equal((4, kitty), (LocalPlayerStats.Gold, GoldBettingLogic.CurrentKitty));
    }
}
