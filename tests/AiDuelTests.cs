/*
 * Drives the AI duel end to end through the scene harness. Each test seeds Random, starts the
 * player with chosen stats and opens the duel from the menu. It then issues text commands (click,
 * drag, wait) and asserts on the text dump that Screen returns. Until polls that dump between
 * quarter-second waits, so most steps wait for a line to appear rather than for a fixed time.
 * Begin also hooks the log so warnings and errors are collected for each test, and most tests end
 * by asserting no error was logged. Play taps glowing cards by face and waits for the lock after
 * each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The AI duel through FlowController in the scene Example builds: bet, five turns, results, rematch.</summary>
public class AiDuelTests : SceneTest
{
    /// <summary>
    /// Command strings for Do: Wheel ends in a space so a signed drag amount can be appended, and
    /// Locked is the text the screen shows once a play is locked in, which Play and the turn loops
    /// wait for.
    /// </summary>
    const string Go = "click PreGame(Clone)/Betting/Go", Wheel = "drag PreGame(Clone)/Betting/Wheel ", Locked = "LOCKED IN";
    /// <summary>
    /// Filled by the log handler Begin adds: Warning messages go to _warnings, and every other type
    /// except Log (errors, asserts, exceptions) goes to _errors.
    /// </summary>
    readonly List<string> _errors = new List<string>(), _warnings = new List<string>();

    /// <summary>A player with this gold and these wins (past the tutorial) opens the AI duel from the menu.</summary>
    void Begin(int gold, int wins)
    {
        // Seeded before Start so random choices made while the scene starts up repeat from run to
        // run.
        UnityEngine.Random.InitState(1);
        // GOLD_STAT is the gold the HUD assertions count from; for example, Begin(100, 0) followed
        // by a 1G bet leaves 99 Gold.
        Start(("MATCHES_PLAYED", 2), ("GOLD_STAT", gold), ("WIN_STAT", wins), ("InitalGoldGiven", 1));
        // Subscribed after Start, so anything logged while the scene loads is not collected.
        Application.logMessageReceived += (message, trace, type) =>
        {
            if (type == LogType.Warning) _warnings.Add(message);
            else if (type != LogType.Log) _errors.Add(message);
        };
        // Waits for the menu, opens the AI duel and waits again, so PreGame is on screen when
        // Begin returns.
        Do("wait 1", "click MainMenu(Clone)/Menu/AIDuel", "wait 1");
    }

    /// <summary>
    /// Returns the screen that satisfied seen, so callers assert on exactly that state; with the
    /// default 30 seconds, t runs from 0 to 30 inclusive in 0.25 steps, giving 121 checks before it
    /// fails and reports the last screen.
    /// </summary>
    static string Until(Func<string, bool> seen, string what, float seconds = 30)
    {
        for (float t = 0; t <= seconds; t += 0.25f)
        {
            string screen = Screen();
            if (seen(screen)) return screen;
            Do("wait 0.25");
        }
        throw new Xunit.Sdk.XunitException("Never saw " + what + " on:\n" + Screen());
    }

    /// <summary>
    /// The text is both the thing waited for and the label in the failure message.
    /// </summary>
    static string Until(string text, float seconds = 30) => Until(s => s.Contains(text), text, seconds);

    /// <summary>The player's face-up cards that glow (playable): path and face.</summary>
    static List<(string path, string face)> Glowing(string screen) =>
        Regex.Matches(screen, @"^card   (3DPlayArea/Hand[AB]/Slot\d/Card\(Clone\)): (.+?) \(glowing\)$", RegexOptions.Multiline)
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value)).ToList();

    /// <summary>
    /// Multiline lets ^ anchor at every line of the dump, which the card and click patterns depend
    /// on.
    /// </summary>
    static int Count(string screen, string pattern) => Regex.Matches(screen, pattern, RegexOptions.Multiline).Count;

    /// <summary>Each turn, once the cards glow, taps the card with that face (or the first glowing one) and waits for the lock.</summary>
    static void Play(params string[] faces)
    {
        // A null face accepts any glowing card, so Play(null, ...) plays the first glowing card
        // each turn.
        foreach (string face in faces)
        {
            Func<(string path, string face), bool> wanted = c => face == null || c.face == face;
            // Clicks the first wanted card from the same screen Until returned; First(wanted)
            // cannot come up empty there, because Until only returns once Any(wanted) was true.
            Do("click " + Glowing(Until(s => Glowing(s).Any(wanted), face + " glowing")).First(wanted).path);
            Until(Locked);
        }
    }

    [Fact]
    public void MenuOpensPreGameWithRivalAndWheelSelectsOnlyAvailableTiers()
    {
        // With 60 gold and 10 wins, 100G shows greyed, tiers from 200G show locked, and WinReqText
        // names 20 wins rather than 10.
        Begin(60, 10);
        string screen = Screen();
        Assert.Matches(@"Rival/Name: \S.*\n", screen);
        Assert.Matches(@"Rival/Wins: [1-9]\d? WINS\n", screen);
        Assert.Contains("wheel  PreGame(Clone)/Betting: [1G] 5G 10G 50G 100G(greyed) 200G(locked) 500G(locked)", screen);
        Assert.Contains("WinReqText: 20 wins", screen);
        Assert.DoesNotContain("WinReqText: 10 wins", screen);
        // A drag of -40 moves the selection one tier to the right, from 1G to 5G; the next -80
        // moves it two tiers, from 5G through 10G to 50G.
        Do(Wheel + "-40");
        Assert.Contains(": 1G [5G] 10G 50G", Screen());
        Do(Wheel + "-80");
        Assert.Contains("[50G] 100G(greyed)", Screen());
        Do(Wheel + "-80");   // the wheel ends at the last tier both affordable and unlocked
        Assert.Contains("[50G] 100G(greyed) 200G(locked) 500G(locked) 1000G(locked) 3000G(locked) 5000G(locked) 10000G(locked); in the middle: 50G", Screen());
    }

    [Fact]
    public void GoPlacesBetAndOnceBothAreReadyFiveCardsAreDealtEach()
    {
        Begin(100, 0);
        // Go with the default 1G tier: gold goes from 100 to 99 and the kitty holds 2, twice the
        // bet.
        Do(Go);
        string screen = Screen();
        Assert.Contains("HUD/Gold: 99 Gold", screen);
        Assert.Equal(2, GoldBettingLogic.CurrentKitty);
        // The \\n in the literal matches a backslash followed by n, so the dump shows multi-line
        // text with its line breaks escaped.
        Assert.Contains("Rival/Status: Waiting\\nfor Rival", screen);
        Until("Rival/Status: Rival\\nREADY");
        // The deal counts as done once PreGame is gone, HandA has five card lines and HandB has
        // five clickable slots.
        screen = Until(s => !s.Contains("PreGame(Clone)") && Count(s, @"^card   3DPlayArea/HandA/") == 5
            && Count(s, @"^click  3DPlayArea/HandB/Slot\d/Card\(Clone\)$") == 5, "the deal");
        // HandB's cards can be clicked but show no face line.
        Assert.Equal(0, Count(screen, @"^card   3DPlayArea/HandB/"));
        Assert.Empty(_errors);
    }

    [Fact]
    public void GoldDroppingWhileBettingRefusesTheBetAndKeepsTheLastAffordableTier()
    {
        Begin(60, 10);
        // A drag of -120 moves three tiers, from 1G to 50G; taking 40 gold then leaves 20, which
        // is below that bet.
        Do(Wheel + "-120");
        LocalPlayerStats.TakeGold(40);
        // The refused Go leaves gold at 20 and the rival still BETTING, and it logs the warning
        // checked below.
        Do(Go);
        string screen = Screen();
        Assert.Contains("HUD/Gold: 20 Gold", screen);
        Assert.Contains("Rival/Status: Rival is\\nBETTING", screen);
        Assert.Contains("Insuficient gold to place that bet", _warnings);
        // The wheel moves back to 10G, the last tier 20 gold covers, and a -40 drag toward 50G
        // leaves it there.
        Do(Wheel + "40");
        Assert.Contains("[10G] 50G 100G(greyed)", Screen());
        Do(Wheel + "-40");
        Assert.Contains("[10G] 50G 100G(greyed) 200G(locked) 500G(locked) 1000G(locked) 3000G(locked) 5000G(locked) 10000G(locked); in the middle: 50G", Screen());
        // The 10G bet now goes through, taking gold from 20 to 10.
        Do(Go);
        Assert.Contains("HUD/Gold: 10 Gold", Screen());
        Assert.Contains("Rival/Status: Waiting\\nfor Rival", Screen());
    }

    [Fact]
    public void FiveTurnsPlayTheTappedCardsWhileTheyGlowAndSwapHandsBetween()
    {
        Begin(100, 0);
        Do(Go);
        // The minute hand's angle is read before and after each click to show the clock moved.
        Transform minuteHand = GameHost.FindByPath("3DClock/MinuteHand").transform;
        // Tracks which hand the glowing cards must come from; it flips each turn, after the hands
        // are swapped.
        string pile = "HandA";
        for (int turn = 1; turn <= 5; turn++)
        {
            // A turn starts once all five cards glow and no lock is shown.
            string screen = Until(s => Glowing(s).Count == 5 && !s.Contains(Locked), "turn " + turn);
            var (path, face) = Glowing(screen).First();
            Assert.StartsWith("3DPlayArea/" + pile, path);
            float clock = minuteHand.eulerAngles.z;
            Do("click " + path);
            Until($"card   3DPlayArea/PlayerHopper/Slot{turn}/Card(Clone): {face}");
            Assert.NotEqual(clock, minuteHand.eulerAngles.z);
            // Before the last turn the clicked slot refills: the negative lookahead waits until
            // that path shows any face other than the one just played.
            if (turn < 5) Until(s => Regex.IsMatch(s, "card   " + Regex.Escape(path) + ": (?!" + face + ")"), "a replacement");
            // The rival's card appears in the RivalHopper slot with the same turn number.
            Until($"3DPlayArea/RivalHopper/Slot{turn}/Card(Clone)");
            Assert.Empty(Glowing(Until(Locked)));
            // After turns 1 to 4 the hands swap, so the next turn's cards come from the other
            // pile.
            if (turn < 5) Until("InGame(Clone)/Message/Text: SWAPPING HANDS");
            pile = pile == "HandA" ? "HandB" : "HandA";
        }
        Until("Results/Player/Result: ");
        Assert.Empty(_errors);
    }

    [Fact]
    public void TimerRunningOutPlaysOneOfYourCardsForYouEachTurn()
    {
        Begin(100, 0);
        Do(Go);
        for (int turn = 1; turn <= 5; turn++)
        {
            var hand = Glowing(Until(s => Glowing(s).Count == 5 && !s.Contains(Locked), "turn " + turn)).Select(c => c.face).ToList();
            // Waiting 10 without a click lets the turn run out; the card then in this turn's
            // PlayerHopper slot must be one of the five faces that glowed.
            Do("wait 10");
            // The face is captured up to " (" (a marker such as glowing or dimmed) or to the end
            // of the line.
            string played = Regex.Match(Until("InGame(Clone)/Bong/Text: BONG!"), $@"PlayerHopper/Slot{turn}/Card\(Clone\): (.+?)( \(|\n)").Groups[1].Value;
            Assert.Contains(played, hand);
        }
        Until("Results/Player/Result: ");
        Assert.Empty(_errors);
    }

    /// <summary>Seeded deals (Random.InitState before Go seeds the deck) and the plays that give each outcome.</summary>
    [Theory]
    [InlineData(3, "Seven of Spades|Eight of Clubs|Nine of Diamonds|Five of Clubs|Six of Hearts", "Straight", "Three Of A Kind", "You Win!", 2,
        "Bet/Text: You won\\n1 Gold!", 106, 1)]
    [InlineData(0, "Two of Spades|Three of Clubs|Four of Clubs|Ten of Diamonds|King of Diamonds", "High Card", "Two Pairs", "You Lose!", 5,
        "Bet/Text: You lost your\\n1 Gold stake", 99, 0)]
    [InlineData(38, "Jack of Diamonds|Four of Hearts|Five of Diamonds|Two of Clubs|King of Hearts", "High Card", "High Card", "Draw", 8,
        "DrawReturn/Text: You got your\\n1 Gold stake back", 100, 0)]
    public void MatchEndComparesHoppersShowsResultsAndSettlesTheBet(int seed, string plays, string mine, string theirs, string result,
        int dimmed, string bet, int gold, int wins)
    {
        Begin(100, 0);
        // Reseeding after Begin and before Go fixes the deal, so for each seed the listed faces
        // are in hand and the outcome is known.
        UnityEngine.Random.InitState(seed);
        Do(Go);
        Play(plays.Split('|'));
        // Allows 40 seconds, rather than the default 30, for the results to appear.
        string screen = Until("click  Results/TapToContinue", 40);
        Assert.Contains($"Results/Player/Hand: {mine}\n", screen);
        Assert.Contains($"Results/Opponent/Hand: {theirs}\n", screen);
        Assert.Contains($"Results/Player/Result: {result}\n", screen);
        // Counts hand cards shown dimmed at the end; for example, 2 for the seed 3 win.
        Assert.Equal(dimmed, Count(screen, @"^card   3DPlayArea/Hand.*\(dimmed\)$"));
        // Only the loser's Animator has IsDead set; on a draw neither does.
        Assert.Equal(result == "You Lose!", GameHost.FindByPath("Cowboys/Player").GetComponent<Animator>().GetBool("IsDead"));
        Assert.Equal(result == "You Win!", GameHost.FindByPath("Cowboys/Opponent").GetComponent<Animator>().GetBool("IsDead"));
        Do("click Results/TapToContinue");
        screen = Until("click  Results/Winnings/Continue");
        Assert.Contains(bet, screen);
        // Expected gold after settling, starting from 100: 106 for the win, 99 for the loss and
        // 100 for the draw.
        Assert.Contains($"HUD/Gold: {gold} Gold", screen);
        Assert.Contains($"HUD/Wins: {wins} Wins", screen);
        // The tier-up banner must appear exactly when the match leaves the player with 1 win.
        Assert.Equal(wins == 1, screen.Contains("TierUp/Text: <size=32>1 WINS!</size>\\n5 Gold\\nBetting Tier\\nunlocked"));
        Do("click Results/Winnings/Continue");
        screen = Until("click  MainMenu(Clone)/Menu/AIDuel");
        Assert.DoesNotContain("Results/", screen);
        Assert.Empty(_errors);
    }

    [Fact]
    public void RematchFromResultsStartsANewMatchWithTheSameRival()
    {
        Begin(100, 0);
        // The rival's name is captured before the match so the rematch can be checked against it.
        string rival = Regex.Match(Screen(), @"Rival/Name: (.+)\n").Groups[1].Value;
        Do(Go);
        // Five nulls play the first glowing card on every turn.
        Play(null, null, null, null, null);
        Until("click  Results/TapToContinue", 40);
        Do("click Results/TapToContinue");
        Until("click  Results/Winnings/Rematch");
        Do("click Results/Winnings/Rematch");
        string screen = Until("Rival/Wins: ");
        Assert.Contains("PreGame(Clone)/Rival/Name: " + rival + "\n", screen);
        Assert.DoesNotContain("Results/", screen);
        // The rematch must go straight to PreGame, without the waiting-for-rival screen.
        Assert.DoesNotContain("WAITING FOR YOUR RIVAL", screen);
        Do(Go);
        Until(s => Glowing(s).Count == 5, "the rematch's deal");
        Assert.Empty(_errors);
    }
}
