/*
 * Tests of the game's start, each run on a fresh PlayerPrefs file through SceneTest's Start,
 * command strings and screen dump. A first run with nothing saved opens a session, grants starting
 * gold and goes into the tutorial, which plays through to the results, free gold and the menu. A
 * returning player's saved ints go straight to the menu, where the HUD, the how-to-play scroll,
 * the feedback mail and the mute state are checked, the mute state across a restart.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: a first run plays the tutorial to the menu; the menu afterwards.</summary>
public class StartTests : SceneTest
{
    [Fact]
    public void FirstStartOpensSessionGivesStartingGoldAndStartsTheTutorial()
    {
        Start();

        Assert.True(Misara.IsInSession);
        // With no saved ints, Start already leaves 20 gold and MatchesPlayed at 1 before anything
        // is played.
        Assert.Equal((20, 1), (LocalPlayerStats.Gold, LocalPlayerStats.MatchesPlayed));
        Do("wait 2");
        Assert.Contains("text   Tutorial(Clone)/Message/Text: EACH PLAYER IS DEALT 5 CARDS", Screen());
        Assert.Null(GameObject.Find("MainMenu(Clone)"));
    }

    [Fact]
    public void TutorialPlaysThroughToTheResultsAndBackToTheMenu()
    {
        Start();
        Do("wait 2", "click Tutorial(Clone)/TapToContinue", "wait 1", "click Tutorial(Clone)/TapToContinue", "wait 1");
        Assert.Contains("TAP THE JACK OF HEARTS", Screen());

        // Only the card the step asks for can be played.
        Do("click 3DPlayArea/HandA/Slot1/Card(Clone)", "wait 3");
        // After clicking Slot1 and waiting, the first hopper slot is still empty, so that card was
        // refused.
        Assert.DoesNotContain("PlayerHopper/Slot1/Card(Clone):", Screen());
        Do("click 3DPlayArea/HandA/Slot2/Card(Clone)", "wait 3");
        Assert.Contains("card   3DPlayArea/PlayerHopper/Slot1/Card(Clone): Jack of Hearts", Screen());

        // The clicks alternate between hands B and A, each followed by a wait, until the step
        // checked below is reached.
        Do("click Tutorial(Clone)/TapToContinue", "wait 12", "click Tutorial(Clone)/TapToContinue", "wait 4",
            "click 3DPlayArea/HandB/Slot1/Card(Clone)", "wait 13",
            "click 3DPlayArea/HandA/Slot3/Card(Clone)", "wait 13",
            "click 3DPlayArea/HandB/Slot1/Card(Clone)", "wait 13",
            "click 3DPlayArea/HandA/Slot1/Card(Clone)", "wait 4");
        Assert.Contains("YOU NOW HAVE THREE OF A KIND AND A PAIR", Screen());
        Do("click Tutorial(Clone)/TapToContinue", "wait 1");
        Assert.Contains("FULL HOUSE", Screen());

        Do("click Tutorial(Clone)/TapToContinue", "wait 20");
        string results = Screen();
        Assert.Contains("Results/Player/Hand: Full House", results);
        Assert.Contains("Results/Opponent/Hand: Three Of A Kind", results);
        Do("click Results/TapToContinue", "wait 8");
        Assert.Contains("Here's 20 Free Gold", Screen());

        Do("click Results/Winnings/Continue", "wait 5");
        string menu = Screen();
        Assert.Contains("click  MainMenu(Clone)/Menu/FirstDuel", menu);
        Assert.DoesNotContain("Tutorial(Clone)", menu);
    }

    [Fact]
    public void MenuShowsStatsScrollsHowToPlayKeepsMuteAndOpensFeedbackMail()
    {
        // "InitalGoldGiven" is spelled as the game reads it; with these saved ints the menu opens
        // instead of the tutorial.
        Start(("MATCHES_PLAYED", 3), ("GOLD_STAT", 120), ("WIN_STAT", 4), ("InitalGoldGiven", 1));
        Assert.Contains("HUD/Gold: 120 Gold", Screen());
        Assert.Contains("HUD/Wins: 4 Wins", Screen());
        LocalPlayerStats.AddGold(5);
        Do("wait 1");
        // Gold added in code appears in the HUD after one wait: 120 + 5 = 125.
        Assert.Contains("HUD/Gold: 125 Gold", Screen());

        Do("click MainMenu(Clone)/Menu/HowToPlay", "drag MainMenu(Clone)/HowToPlay/Area 500", "drag MainMenu(Clone)/HowToPlay/Area 5000");
        var pages = (RectTransform)GameObject.Find("MainMenu(Clone)/HowToPlay/Area/Pages").transform;
        // The two drags total 5500, but the pages stop at y 1200, so the scroll is held at a
        // limit.
        Assert.Equal(1200f, pages.anchoredPosition.y);
        Do("click MainMenu(Clone)/HowToPlay/Back");
        Assert.Contains("click  MainMenu(Clone)/Menu/AIDuel", Screen());
        Assert.Null(GameObject.Find("MainMenu(Clone)/HowToPlay"));

        var printed = new StringWriter();
        TextWriter console = Console.Out;
        // The game reports OpenURL by printing it, so console output is captured around the click
        // and restored before the assertion.
        Console.SetOut(printed);
        Do("click MainMenu(Clone)/Menu/Feedback");
        Console.SetOut(console);
        Assert.Contains("OpenURL: mailto:feedback@example.com?subject=Card%20duel%20feedback&body=Hello%2C%20here", printed.ToString());

        Do("click HUD/Mute");
        Assert.Contains("HUD/Mute/SoundOff", Screen());
        EngineHost.Quit();
        // Restarting on the same PrefsPath without calling Start keeps the saved prefs, so the
        // muted state must survive the restart.
        GameHost.Start(PrefsPath, null, true);
        Assert.Contains("HUD/Mute/SoundOff", Screen());
        Do("click HUD/Mute");
        Assert.Contains("HUD/Mute/SoundOn", Screen());
    }
}
