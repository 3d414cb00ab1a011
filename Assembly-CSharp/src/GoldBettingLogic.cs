/*
 * Holds the stake for one match and settles it against LocalPlayerStats gold. TryPlaceBet takes
 * the chosen tier's amount from the player and records a kitty of twice that. ActOnMatchResult
 * then pays the kitty out on a win, drops it on a loss or returns half of it on a draw, and fills
 * the result's reward text. On a win it also grants bonus gold when the new win count exactly
 * equals a tier's requirement. Tiers are ordered by rising amount and win requirement, which the
 * downward index scans and the unlock search rely on.
 */
using UnityEngine;

public static class GoldBettingLogic
{
    // 1, 5, 10, 50, 100, 200, 500, 1000, 3000, 5000, 10000
    public static BettingTier[] BettingTiers = new BettingTier[] {
        new BettingTier() { Amount = 1 },
        new BettingTier() { Amount = 5, WinsRequired = 1 },
        new BettingTier() { Amount = 10, WinsRequired = 5 },
        new BettingTier() { Amount = 50, WinsRequired = 5 },
        new BettingTier() { Amount = 100, WinsRequired = 10 },
        new BettingTier() { Amount = 200, WinsRequired = 20 },
        new BettingTier() { Amount = 500, WinsRequired = 50 },
        new BettingTier() { Amount = 1000, WinsRequired = 100 },
        new BettingTier() { Amount = 3000, WinsRequired = 250 },
        new BettingTier() { Amount = 5000, WinsRequired = 500 },
        new BettingTier() { Amount = 10000, WinsRequired = 1000 }
    };
    /// <summary>
    /// Amount is the stake in gold; WinsRequired is the total win count needed to unlock the tier,
    /// left at 0 in the first tier.
    /// </summary>
    public struct BettingTier
    {
        public int Amount;
        public int WinsRequired;
    }

    /// <summary>
    /// Static state shared across the game: set when a bet is placed and read when the match is
    /// settled.
    /// </summary>
    public static int CurrentKitty { get; private set; }
    public static int MostRecentBet { get; private set; }
    public static int MostRecentWinnings { get; private set; }

    public static bool TryPlaceBet(int betAmountIndex)
    {
        bool betPlaced = false;
        // betAmountIndex must be a valid position in BettingTiers.
        int betToPlace = BettingTiers[betAmountIndex].Amount;

        if (betToPlace <= LocalPlayerStats.Gold)
        {
            LocalPlayerStats.TakeGold((uint)betToPlace);
            // The kitty holds both sides of the stake, so a won 50 gold bet pays back 100, a net
            // gain of 50.
            CurrentKitty = betToPlace * 2;
            MostRecentBet = betToPlace;
            betPlaced = true;
        }
        else
        {
            Debug.LogWarning("Could not place bet of " + betToPlace + " gold because you only have " + LocalPlayerStats.Gold + " gold");
        }

        return betPlaced;
    }

    public static void CashInWinnings()
    {
        MostRecentWinnings = CurrentKitty;
        LocalPlayerStats.AddGold((uint)CurrentKitty);
        CurrentKitty = 0;
    }

    public static void ClearKitty()
    {
        CurrentKitty = 0;
    }

    public static void ReclaimBet()
    {
        // Half the kitty is the original stake, so a draw returns exactly what was bet.
        LocalPlayerStats.AddGold((uint)CurrentKitty / 2);
        CurrentKitty = 0;
    }

    public static int GetHighestUnlockedBetIndex()
    {
        // Scans from the top tier down and returns the first tier met, with index 0 as the
        // fallback; with 7 wins, tier 3 (needs 5) is returned.
        for (int i = BettingTiers.Length - 1; i > 0 ; i--)
        {
            if (BettingTiers[i].WinsRequired <= LocalPlayerStats.Wins)
            {
                return i;
            }
        }

        return 0;
    }

    public static int GetHighestAffordableBetIndex()
    {
        // The same downward scan by gold; with 120 gold it returns index 4 (100 gold).
        for (int i = BettingTiers.Length - 1; i > 0; i--)
        {
            if (BettingTiers[i].Amount <= LocalPlayerStats.Gold)
            {
                return i;
            }
        }

        return 0;
    }


    public static bool IsBetIndexAvailable(int index)
    {
        // A tier is usable only when it is both affordable and unlocked.
        return BettingTiers[index].Amount <= LocalPlayerStats.Gold && BettingTiers[index].WinsRequired <= LocalPlayerStats.Wins;
    }

    /// <summary>
    /// Takes the result by reference, so the reward fields set here land in the caller's variable.
    /// </summary>
    public static void ActOnMatchResult(ref MatchResult result)
    {
        switch(result.Result)
        {
            case PokerHand.ComparisonResult.Win:
                CashInWinnings();
                LocalPlayerStats.AddWin();
                // RewardValue reports the net gain, which equals the bet, while the kitty paid
                // above is twice that; tutorial wins report 0.
                result.BetReward = new MatchReward() {
                    RewardValue = result.IsTutorial ? 0 : MostRecentBet,
                    Name = "You won\n" + MostRecentBet + " Gold!"
                };
                break;

            case PokerHand.ComparisonResult.Loss:
                // The stake was already taken when the bet was placed, so clearing the kitty is
                // the whole loss.
                ClearKitty();
                result.BetReward = new MatchReward() {
                    RewardValue = -MostRecentBet,
                    Name = "You lost your\n" + MostRecentBet + " Gold stake"
            };
                break;

            case PokerHand.ComparisonResult.Draw:
                ReclaimBet();
                // RewardValue keeps its default, since a draw has no net change.
                result.BetReward = new MatchReward() {
                    Name = "You got your\n" + MostRecentBet + " Gold stake back"
                };
                break;
        }

        if (result.Result == PokerHand.ComparisonResult.Win)
        {
            int wins = LocalPlayerStats.Wins;
            BettingTier? newTierUnlocked = null;
            // Keeps the last tier whose requirement equals the new win count and stops at the
            // first tier that needs more. At 5 wins, tiers 2 and 3 both match, and tier 3 (50
            // gold) is kept.
            foreach(var tier in BettingTiers)
            {
                if (tier.WinsRequired == wins)
                {
                    newTierUnlocked = tier;
                }
                else if (tier.WinsRequired > wins)
                {
                    break;
                }
            }

            if (newTierUnlocked != null)
            {
                // The bonus gold is given to the player and also listed among the match rewards as
                // a tier upgrade.
                LocalPlayerStats.AddGold((uint)newTierUnlocked.Value.Amount);
                result.Rewards.Add(new MatchReward() {
                    RewardValue = newTierUnlocked.Value.Amount,
                    Name = "<size=32>" + newTierUnlocked.Value.WinsRequired + " WINS!</size>\n" + newTierUnlocked.Value.Amount + " Gold\nBetting Tier\nunlocked",
                    type = RewardType.TierUpgrade
                });
            }
        }

    }
}
