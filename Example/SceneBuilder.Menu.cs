using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>The menu level's services: ads, Google Play, rewards, daily reward, mute button, gold and wins, rate-app counts.</summary>
    private static RateAppController BuildMenuServices()
    {
        var ads = new GameObject("AdsManager");
        ads.tag = "AdsManager";
        ads.AddComponent<ShowAds>();
        ads.AddComponent<AdManager>();

        new GameObject("GooglePlayGames").AddComponent<GooglePlayGamesService>();
        new GameObject("Rewards").AddComponent<RewardsController>();

        GameObject daily = Node("DailyReward", null);
        DailyReward dailyReward = daily.AddComponent<DailyReward>();
        GameObject panel = Node("Panel", daily.transform, false);
        var days = new Text[7];
        for (int i = 0; i < days.Length; i++)
        {
            days[i] = Label("Day" + (i + 1), panel.transform);
        }
        DailyRewardUIController ui = panel.AddComponent<DailyRewardUIController>();
        Set(ui, "_dayTexts", days);
        Set(ui, "_todayRewardText", Label("Today", panel.transform));
        Btn("Claim", panel.transform, dailyReward, "GiveDailyReward", "Claim");
        Set(dailyReward, "uiController", ui);
        Set(dailyReward, "dailyRewardsToReceive", new List<uint> { 10, 15, 20, 25, 30, 40, 50 });
        Set(dailyReward, "dailyRewardsInCoins", new List<bool> { true, true, true, true, true, true, true });

        GameObject hud = Node("HUD", null);
        Button muteButton = Btn("Mute", hud.transform, null, null);
        MuteButton mute = muteButton.gameObject.AddComponent<MuteButton>();
        muteButton.onClick.AddPersistentListener(mute, "OnMuteClicked");
        GameObject unmuted = Node("SoundOn", muteButton.transform);
        Label("Text", unmuted.transform, "Sound on");
        GameObject muted = Node("SoundOff", muteButton.transform, false);
        Label("Text", muted.transform, "Sound off");
        Set(mute, "_unmutedImage", unmuted);
        Set(mute, "_mutedImage", muted);

        Text gold = Label("Gold", hud.transform, "[g] Gold");
        Set(gold.gameObject.AddComponent<GoldDisplay>(), "valueText", gold);
        Text wins = Label("Wins", hud.transform, "[w] Wins");
        Set(wins.gameObject.AddComponent<WinsDisplay>(), "valueText", wins);

        return new GameObject("RateApp").AddComponent<RateAppController>();
    }

    /// <summary>The results screen, hidden until ShowResults; the cowboys of the shootout it plays.</summary>
    private static ResultsScreen BuildResultsScreen()
    {
        GameObject root = Node("Results", null, false);
        ResultsScreen results = root.AddComponent<ResultsScreen>();
        ShowAds ads = GameObject.FindGameObjectWithTag("AdsManager").GetComponent<ShowAds>();
        Image opponent = Node("Opponent", root.transform).AddComponent<Image>();
        Set(results, "opponentHandRankText", Label("Hand", opponent.transform));
        Set(results, "opponentResultText", Label("Result", opponent.transform));
        Image player = Node("Player", root.transform).AddComponent<Image>();
        Set(results, "myHandRankText", Label("Hand", player.transform));
        Set(results, "myResultText", Label("Result", player.transform));
        opponent.color = player.color = Color.clear;
        Set(results, "_opponentPanel", opponent);
        Set(results, "_playerPanel", player);
        Set(results, "tapToContinueRoot", Btn("TapToContinue", root.transform, results, "TapToContinue", "Tap to continue").gameObject);

        GameObject winnings = Node("Winnings", root.transform, false);
        Set(results, "_winningsPanel", winnings);
        Set(results, "winningsRoot", Banner("Bet", winnings.transform, string.Empty));
        Set(results, "losingsRoot", Banner("Lost", winnings.transform, "Bet lost"));
        Set(results, "drawReturnsRoot", Banner("DrawReturn", winnings.transform, string.Empty));
        Set(results, "betTierUnlockedRoot", Banner("TierUp", winnings.transform, "New bet tier unlocked!"));
        Set(results, "adButtonRoot", Btn("Ad", winnings.transform, ads, "ShowAd", "Watch an ad").gameObject);
        Set(results, "exitButton", Btn("Continue", winnings.transform, results, "Exit", "Continue").gameObject);
        Set(results, "rematchButton", Btn("Rematch", winnings.transform, results, "Rematch", "Rematch").gameObject);
        Btn("Back", winnings.transform, results, "BackToResults", "Back");
        Set(results, "adsManager", ads);

        Set(results, "_winTint", new Color(1f, 0.85f, 0.3f, 1f));
        Set(results, "_loseTint", new Color(0.5f, 0.5f, 0.5f, 1f));
        Set(results, "_drawTint", new Color(0.6f, 0.7f, 1f, 1f));
        Set(results, "_winnerSprite", Blank("Winner"));
        Set(results, "_loserSprite", Blank("Loser"));
        Set(results, "_drawSprite", Blank("Draw"));

        GameObject cowboys = Node3D("Cowboys", null);
        Set(results, "_playerCowboyAnimator", Node3D("Player", cowboys.transform).AddComponent<Animator>());
        Set(results, "_opponentCowboyAnimator", Node3D("Opponent", cowboys.transform).AddComponent<Animator>());
        // The intro animator is SCENE's (BuildPlayArea makes it; PreGameUI sets its InGame, HideResults clears it).
        Set(results, "_introAnimator", GameObject.Find("SCENE").GetComponent<Animator>());
        return results;
    }

    /// <summary>A results banner: an object whose child Text the screen fills in.</summary>
    private static GameObject Banner(string name, Transform parent, string text)
    {
        GameObject go = Node(name, parent, false);
        Label("Text", go.transform, text);
        return go;
    }

    /// <summary>The main menu prefab: menu buttons, how-to-play pages, rate-app popup, message box and the tutorial splash.</summary>
    private static MainMenuUI BuildMainMenuPrefab()
    {
        GameObject root = Node("MainMenu", null);
        MainMenuUI menuUI = root.AddComponent<MainMenuUI>();

        GameObject menu = Node("Menu", root.transform);
        Set(menuUI, "_mainMenu", menu);
        Set(menuUI, "_AIButton", Btn("AIDuel", menu.transform, menuUI, "OnStartAIDuelClicked", "AI Duel").gameObject);
        Set(menuUI, "_onlineButton", Btn("OnlineDuel", menu.transform, menuUI, "OnStartDuelClicked", "Online Duel").gameObject);
        Button first = Btn("FirstDuel", menu.transform, menuUI, "OnStartAIDuelClicked", "Play your first duel");
        first.gameObject.SetActive(false);
        Set(menuUI, "_firstTimePlayingButton", first.gameObject);
        Btn("Tutorial", menu.transform, menuUI, "OnStartTutorialMatchClicked", "Tutorial");
        Btn("HowToPlay", menu.transform, menuUI, "OnHowToPlayClicked", "How to play");
        Btn("Feedback", menu.transform, menuUI, "OnFeedbackClicked", "Feedback");
        Btn("Achievements", menu.transform, menuUI, "OnAchievementsClicked", "Achievements");
        Btn("Leaderboards", menu.transform, menuUI, "OnLeaderboardsClicked", "Leaderboards");
        Btn("GooglePlay", menu.transform, menuUI, "OnGooglePlayButtonClicked", "Google Play");

        GameObject howToPlay = Node("HowToPlay", root.transform, false);
        ((RectTransform)howToPlay.transform).sizeDelta = new Vector2(600f, 800f);
        Set(menuUI, "_howToPlay", howToPlay);
        GameObject area = Node("Area", howToPlay.transform);
        RectTransform pages = (RectTransform)Node("Pages", area.transform).transform;
        pages.sizeDelta = new Vector2(600f, 2000f);
        Label("Deal", pages, "Each player is dealt five cards.");
        Label("Play", pages, "Each turn, play one card into your hopper before the clock runs out.");
        Label("Swap", pages, "Then the hands are swapped: the cards you leave go to your rival.");
        Label("Showdown", pages, "After the last turn the best poker hand in the hoppers wins the bet.");
        HowToPlayScroll howToPlayScroll = howToPlay.AddComponent<HowToPlayScroll>();
        Set(howToPlayScroll, "_scrollable", pages);
        EventTrigger drag = area.AddComponent<EventTrigger>();
        foreach (var (eventID, method) in new[] { (EventTriggerType.BeginDrag, "BeginDrag"), (EventTriggerType.Drag, "OnDrag") })
        {
            var entry = new EventTrigger.Entry { eventID = eventID };
            entry.callback.AddPersistentListener(howToPlayScroll, method);
            drag.triggers.Add(entry);
        }
        Btn("Back", howToPlay.transform, menuUI, "OnHowToPlayBackClicked", "Back");

        GameObject rateApp = Node("RateApp", root.transform, false);
        Set(menuUI, "_rateAppMenu", rateApp);
        GameObject dialog = Node("Dialog", rateApp.transform);
        Label("Text", dialog.transform, "Enjoying the duel? Rate the game!");
        Btn("Rate", dialog.transform, menuUI, "OnRateClicked", "Rate");
        Btn("Later", dialog.transform, menuUI, "OnRateLaterClicked", "Later");
        Btn("Never", dialog.transform, menuUI, "OnRateNeverClicked", "Never");

        Set(menuUI, "_feedbackAddress", "feedback@example.com");
        Set(menuUI, "_feedbackSubject", "Card duel feedback");
        Set(menuUI, "_feedbackBody", "Hello, here is what I think of the game:");

        GameObject box = Node("Textbox", root.transform);
        Image background = box.AddComponent<Image>();
        Text message = Label("Text", box.transform);
        InGameUITextbox textbox = box.AddComponent<InGameUITextbox>();
        Set(textbox, "_label", message);
        Set(textbox, "_graphicsToFade", new Graphic[] { background, message });
        Set(menuUI, "_textbox", textbox);

        // Last child, over the menu: FlowController hides it by tag unless the tutorial starts.
        GameObject splash = Node("Splash", root.transform);
        splash.tag = "TutorialSplash";
        Label("Text", splash.transform, "Welcome, stranger. Your first duel is about to begin...");
        return Prefab<MainMenuUI>(root);
    }
}
