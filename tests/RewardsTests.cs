/*
 * Plays the Example scene through SceneTest's commands to check daily login rewards, the rate
 * popup, the rewarded-ad offer after a duel and what the game reports to Google Play. State that
 * must survive between sessions lives in PlayerPrefs: tests seed it through Start, and Restart
 * quits so the saved file is read back. Duel plays a fixed AI match up to the winnings panel, and
 * Printed adds standard output to the screen text.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>Daily reward, rate popup, rewarded ad and Google Play in the scene Example builds.</summary>
public class RewardsTests : SceneTest
{
    const string Claim = "click DailyReward/Panel/Claim", RateDialog = "MainMenu(Clone)/RateApp/Dialog";

    /// <summary>Quits (PlayerPrefs saved, as at the end of a session) and starts again with these saved ints on top.</summary>
    void Restart(params (string, int)[] saved)
    {
        EngineHost.Quit();
        Start(saved);
    }

    /// <summary>What the commands print plus what the game writes to standard output (store URL, Google Play screens).</summary>
    static string Printed(params string[] commands)
    {
        // The console is put back in finally, even when a command fails, so later output goes to
        // the real console again.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            return Do(commands) + output;
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    /// <summary>An AI duel from the menu to the winnings panel. UnityEngine.Random seeds the deck (MatchController),
    /// so a seed fixes the hands: 14 is a win with three of a kind, 1 a loss; drag -120 bets 50, 0 bets 1.</summary>
    string Duel(int seed, int gold, int drag, params (string, int)[] saved)
    {
        UnityEngine.Random.InitState(seed);
        Start(new[] { ("MATCHES_PLAYED", 2), ("GOLD_STAT", gold), ("WIN_STAT", 5), ("InitalGoldGiven", 1) }.Concat(saved).ToArray());
        // After TapToContinue, the 6 s wait brings up the winnings panel shown in the final
        // screen.
        return Do("wait 1", "click MainMenu(Clone)/Menu/AIDuel", "wait 2", "drag PreGame(Clone)/Betting/Wheel " + drag, "wait 1",
            "click PreGame(Clone)/Betting/Go", "wait 100", "click Results/TapToContinue", "wait 6", "screen");
    }

    /// <summary>
    /// The day is saved as three ints, and one match played and 30 gold are saved with it.
    /// </summary>
    static (string, int)[] LastLogin(DateTime day, int streak) => new[]
    {
        ("Daily_Rewards_Last_Login_Day", day.Day), ("Daily_Rewards_Last_Login_Month", day.Month),
        ("Daily_Rewards_Last_Login_Year", day.Year), ("Daily_Rewards_Consecutive_Logins", streak),
        ("MATCHES_PLAYED", 1), ("InitalGoldGiven", 1), ("GOLD_STAT", 30),
    };

    [Fact]
    public void NextDayShowsTodaysRewardAndClaimAddsGoldSavesTheDayAndHidesIt()
    {
        // A last login yesterday with a streak of 2 makes today day 3, worth 20 gold.
        Start(LastLogin(DateTime.Now.AddDays(-1), 2));
        string screen = Do("wait 1", "screen");
        Assert.Contains("DailyReward/Panel/Day3: Day 3\\n20", screen);
        Assert.Contains("DailyReward/Panel/Today: Day 3 reward: 20", screen);

        // Claiming adds the 20 to the seeded 30, for 50 gold.
        screen = Do(Claim, "screen");
        Assert.DoesNotContain("DailyReward/", screen);
        Assert.Contains("HUD/Gold: 50 Gold", screen);
        Start();    // read back from the file: claiming saved it
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("Daily_Rewards_Last_Login_Day"));
        Assert.Equal(3, PlayerPrefs.GetInt("Daily_Rewards_Consecutive_Logins"));
        Assert.DoesNotContain("DailyReward/", Do("wait 1", "screen"));    // same day: nothing
    }

    [Fact]
    public void NoMatchNoRewardMissedDayRestartsAtFirstAndZeroGoldGetsOne()
    {
        DateTime old = DateTime.Now.AddYears(-2);
        // The old login and streak are saved, but with no match played no panel appears.
        Start(LastLogin(old, 4).Append(("MATCHES_PLAYED", 0)).ToArray());
        Assert.DoesNotContain("DailyReward/", Do("wait 1", "screen"));

        // No login is saved, so the streak starts at day 1, worth 10; the empty gold is raised to
        // 1, and claiming makes it 11.
        Start(("MATCHES_PLAYED", 1), ("GOLD_STAT", 0));
        string screen = Do("wait 1", "screen");
        Assert.Contains("DailyReward/Panel/Today: Day 1 reward: 10", screen);
        Assert.Contains("HUD/Gold: 1 Gold", screen);
        Assert.Contains("HUD/Gold: 11 Gold", Do(Claim, "screen"));
        Assert.Equal(1, PlayerPrefs.GetInt("Daily_Rewards_Consecutive_Logins"));
    }

    [Fact]
    public void WonDuelCountedOpensRatePopupOnMenuAndLaterDefersIt()
    {
        string screen = Duel(14, 100, -120, ("RATE_APP_GAMES", 2));
        Assert.Contains("You Win!", screen);
        screen = Do("wait 4", "click Results/Winnings/Continue", "wait 2", "screen");
        Assert.Contains(RateDialog + "/Text", screen);
        // The finished duel took the seeded 2 games to 3 and counted the win, which opens the
        // popup on the menu.
        Assert.Equal(3, PlayerPrefs.GetInt("RATE_APP_GAMES"));
        Assert.Equal(1, PlayerPrefs.GetInt("RATE_APP_WINS"));

        // Later closes the popup, and after a restart it does not return.
        Assert.DoesNotContain(RateDialog, Do("click " + RateDialog + "/Later", "screen"));
        Restart();
        Assert.DoesNotContain(RateDialog, Do("wait 1", "screen"));
    }

    [Fact]
    public void RateOpensTheStoreAndNeverStopsThePopup()
    {
        // These saved counts open the popup as soon as the menu starts, with no duel.
        Start(("MATCHES_PLAYED", 2), ("RATE_APP_GAMES", 3), ("RATE_APP_WINS", 1), ("RATE_APP_LAST_RESULT", (int)PokerHand.ComparisonResult.Win));
        Assert.Contains(RateDialog, Do("wait 1", "screen"));
        string printed = Printed("click " + RateDialog + "/Rate", "screen");
        // Rate prints the store link through OpenURL and closes the popup.
        Assert.Contains("OpenURL: market://details?id=", printed);
        Assert.DoesNotContain(RateDialog, printed);
        Restart();
        Assert.DoesNotContain(RateDialog, Do("wait 1", "screen"));

        // Setting RATE_APP_NEVER_SHOW back to 0 brings the popup back, and Never keeps it away
        // after the next restart.
        Restart(("RATE_APP_NEVER_SHOW", 0));
        Do("wait 1", "click " + RateDialog + "/Never");
        Restart();
        Assert.DoesNotContain(RateDialog, Do("wait 1", "screen"));
    }

    [Theory]
    [InlineData(14, 100, -120, "Double your winnings", 150, "You won\\n100 Gold!", 200)]
    [InlineData(1, 50, -120, "Regain your bet", 1, "You got your\\n50 Gold stake back", 51)]  // 0 gold on results: 1 given
    [InlineData(1, 100, 0, "Gain 20 gold", 99, "You got\\n20 free Gold!", 119)]
    public void AdOfferFollowsTheResultAndWatchingGrantsAndShowsTheGold(int seed, int gold, int drag, string offer, int before, string shown, int after)
    {
        // A win staking 50 of 100 ends at 150, and the ad adds 50 more for 200. A loss of the
        // whole 50 leaves 0, raised to 1, and the ad returns 50 for 51. A loss of 1 leaves 99, and
        // the ad gives 20 for 119.
        string screen = Duel(seed, gold, drag);
        Assert.Contains("Results/Winnings/Ad/Text: " + offer, screen);
        Assert.Contains("HUD/Gold: " + before + " Gold", screen);
        screen = Do("click Results/Winnings/Ad", "screen");
        Assert.Contains("Results/Winnings/Bet/Text: " + shown, screen);
        Assert.Contains("HUD/Gold: " + after + " Gold", screen);
        Assert.Contains("HUD/Gold: " + after + " Gold", Do("click Results/Winnings/Ad", "screen"));    // one reward per result
    }

    [Fact]
    public void MenuReportsScoresWinUnlocksHandRankAndButtonsOpenTheScreens()
    {
        string screen = Duel(14, 100, -120);
        var platform = PlayGamesPlatform.Instance;
        // These were reported on the menu before the duel: the matches leaderboard got the seeded
        // 5 wins rather than the 2 matches played, and gold was 100.
        Assert.Equal(5, platform.Scores["LEADERBOARD_ID_MATCHES"]);
        Assert.Equal(100, platform.Scores["LEADERBOARD_ID_GOLD"]);
        Assert.Contains("Results/Player/Hand: Three Of A Kind", screen);
        // The three of a kind in the won duel unlocks its achievement.
        Assert.Equal(new[] { "ACHIEVEMENT_ID_THREE_OF_A_KIND" }, platform.Achievements);

        string printed = Printed("wait 4", "click Results/Winnings/Continue", "wait 2",
            "click MainMenu(Clone)/Menu/Achievements", "click MainMenu(Clone)/Menu/Leaderboards");
        Assert.Contains("Achievements unlocked: ACHIEVEMENT_ID_THREE_OF_A_KIND", printed);
        // Back on the menu the win makes 6, and the gold is 100 - 50 + 100 = 150.
        Assert.Contains("Leaderboards: LEADERBOARD_ID_MATCHES = 6, LEADERBOARD_ID_GOLD = 150", printed);
    }
}
