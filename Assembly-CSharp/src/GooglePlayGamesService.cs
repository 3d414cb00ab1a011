/*
 * Wraps Google Play Games sign-in, leaderboards and achievements. Start activates the platform,
 * begins sign-in, and maps local names to Play Games IDs. The local names are the achievement enum
 * names and two leaderboard keys. The static methods then report scores, unlock achievements and
 * open the platform screens. Reporting is skipped while the user is not signed in. The screen
 * openers first try to sign in and open the screen only on success.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GooglePlayGamesService : MonoBehaviour
{
    private void Initialise()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        // recommended for debugging:
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();

        // The sign-in result is not used here; later calls check LoggedIn instead.
        AuthenticateUser();
    }

    public static void AuthenticateUser()
    {
        // The callback ignores its result, so a failed sign-in goes unnoticed.
        Social.localUser.Authenticate((bool success) =>
        {
        });
    }

    public static void LogOutUser()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    static private bool LoggedIn { get { return Social.localUser.authenticated; } }

    public static void ReportHighScores(long matchesPlayed, long goldCount)
    {
        if (LoggedIn)
        {
            // Scores are reported under the local keys that AddLeaderboardIDs maps. No callback is
            // passed, so the outcome is not observed.
            Social.ReportScore(matchesPlayed, "matches_leaderboard", null);
            Social.ReportScore(goldCount, "gold_leaderboard", null);
        }
    }

    static private void UnlockAchievement(OPAchievement achievement)
    {
        if (LoggedIn)
        {
            // A progress of 100 marks the achievement complete. The ID is the enum name, which
            // AddAchievementIDs maps.
            Social.ReportProgress(achievement.ToString(), 100, null);
        }
    }

    /// <summary>
    /// Each hand rank maps to the achievement of the same name; a rank not listed in the switch is
    /// ignored.
    /// </summary>
    public static void UnlockAchievement(PokerHand.PokerHandRank hand)
    {
        switch (hand)
        {
            case PokerHand.PokerHandRank.HighCard:
                UnlockAchievement(OPAchievement.HighCard);
                break;
            case PokerHand.PokerHandRank.Pair:
                UnlockAchievement(OPAchievement.Pair);
                break;
            case PokerHand.PokerHandRank.TwoPairs:
                UnlockAchievement(OPAchievement.TwoPairs);
                break;
            case PokerHand.PokerHandRank.ThreeOfAKind:
                UnlockAchievement(OPAchievement.ThreeOfAKind);
                break;
            case PokerHand.PokerHandRank.Straight:
                UnlockAchievement(OPAchievement.Straight);
                break;
            case PokerHand.PokerHandRank.Flush:
                UnlockAchievement(OPAchievement.Flush);
                break;
            case PokerHand.PokerHandRank.FourOfAKind:
                UnlockAchievement(OPAchievement.FourOfAKind);
                break;
            case PokerHand.PokerHandRank.FullHouse:
                UnlockAchievement(OPAchievement.FullHouse);
                break;
            case PokerHand.PokerHandRank.StraightFlush:
                UnlockAchievement(OPAchievement.StraightFlush);
                break;
            case PokerHand.PokerHandRank.RoyalFlush:
                UnlockAchievement(OPAchievement.RoyalFlush);
                break;
        }
    }

    static public void OpenAchievementsUI()
    {
        if(LoggedIn)
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            // After a successful sign-in this method calls itself again and takes the LoggedIn
            // branch; a failed sign-in does nothing.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success) OpenAchievementsUI();
            });
        }
    }

    static public void OpenLeaderboardsUI()
    {
        if (LoggedIn)
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success) OpenLeaderboardsUI();
            });
        }
    }


    /// <summary>
    /// Each first argument must equal the string that UnlockAchievement reports, which is the enum
    /// name from ToString.
    /// </summary>
    void AddAchievementIDs()
    {
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.HighCard.ToString(), "ACHIEVEMENT_ID_HIGH_CARD");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.Pair.ToString(), "ACHIEVEMENT_ID_PAIR");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.TwoPairs.ToString(), "ACHIEVEMENT_ID_TWO_PAIRS");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.ThreeOfAKind.ToString(), "ACHIEVEMENT_ID_THREE_OF_A_KIND");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.Straight.ToString(), "ACHIEVEMENT_ID_STRAIGHT");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.Flush.ToString(), "ACHIEVEMENT_ID_FLUSH");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.FullHouse.ToString(), "ACHIEVEMENT_ID_FULL_HOUSE");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.FourOfAKind.ToString(), "ACHIEVEMENT_ID_FOUR_OF_A_KIND");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.StraightFlush.ToString(), "ACHIEVEMENT_ID_STRAIGHT_FLUSH");
        PlayGamesPlatform.Instance.AddIdMapping(OPAchievement.RoyalFlush.ToString(), "ACHIEVEMENT_ID_ROYAL_FLUSH");
    }

    void AddLeaderboardIDs()
    {
        // These keys must match the literals passed to Social.ReportScore in ReportHighScores.
        PlayGamesPlatform.Instance.AddIdMapping("matches_leaderboard", "LEADERBOARD_ID_MATCHES");
        PlayGamesPlatform.Instance.AddIdMapping("gold_leaderboard", "LEADERBOARD_ID_GOLD");
    }

    void Start()
    {
        // Initialise runs first so the platform is initialised and activated before any mappings
        // are added.
        Initialise();
        AddAchievementIDs();
        AddLeaderboardIDs();
    }
}
