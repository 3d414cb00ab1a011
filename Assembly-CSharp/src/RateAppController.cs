using UnityEngine;

/// <summary>
/// Decides when the main menu asks for a rating. The menu shows once at least _gamesBeforeAsking
/// games are played, _winsBeforeAsking of them won, and the last one was a win. "Later" puts it off
/// by _gamesPerLater more games for each time it was pressed; "never" (or rating) stops it for good.
/// Counts are kept in PlayerPrefs; the time "later" was pressed is counted in games played.
/// </summary>
public class RateAppController : MonoBehaviour
{
    private const string NEVER_SHOW_KEY = "RATE_APP_NEVER_SHOW";
    private const string GAMES_KEY = "RATE_APP_GAMES";
    private const string WINS_KEY = "RATE_APP_WINS";
    private const string LAST_RESULT_KEY = "RATE_APP_LAST_RESULT";
    private const string LATER_PRESSED_KEY = "RATE_APP_LATER_PRESSED";
    private const string LATER_PRESSED_GAME_KEY = "RATE_APP_LATER_PRESSED_GAME";

    [SerializeField]
    private int _gamesBeforeAsking = 3;
    [SerializeField]
    private int _winsBeforeAsking = 1;
    [SerializeField]
    private int _gamesPerLater = 5;

    public bool RateAppMenuShouldShow()
    {
        if (PlayerPrefs.GetInt(NEVER_SHOW_KEY, 0) != 0)
        {
            return false;
        }

        int games = PlayerPrefs.GetInt(GAMES_KEY, 0);
        bool lastWasWin = PlayerPrefs.GetInt(LAST_RESULT_KEY, -1) == (int)PokerHand.ComparisonResult.Win;
        int gamesSinceLater = games - PlayerPrefs.GetInt(LATER_PRESSED_GAME_KEY, 0);
        int gamesToWait = PlayerPrefs.GetInt(LATER_PRESSED_KEY, 0) * _gamesPerLater;

        return games >= _gamesBeforeAsking
            && PlayerPrefs.GetInt(WINS_KEY, 0) >= _winsBeforeAsking
            && lastWasWin
            && gamesSinceLater >= gamesToWait;
    }

    public void SetNeverShowRateAppMenu()
    {
        PlayerPrefs.SetInt(NEVER_SHOW_KEY, 1);
    }

    public void AddLaterPressed()
    {
        PlayerPrefs.SetInt(LATER_PRESSED_KEY, PlayerPrefs.GetInt(LATER_PRESSED_KEY, 0) + 1);
    }

    /// <summary>
    /// Remembers the number of games played when "later" was pressed.
    /// </summary>
    public void SetLaterPressedTime()
    {
        PlayerPrefs.SetInt(LATER_PRESSED_GAME_KEY, PlayerPrefs.GetInt(GAMES_KEY, 0));
    }

    public void AddGame()
    {
        PlayerPrefs.SetInt(GAMES_KEY, PlayerPrefs.GetInt(GAMES_KEY, 0) + 1);
    }

    public void SetLastResult(PokerHand.ComparisonResult result)
    {
        PlayerPrefs.SetInt(LAST_RESULT_KEY, (int)result);
    }

    public void AddWin()
    {
        PlayerPrefs.SetInt(WINS_KEY, PlayerPrefs.GetInt(WINS_KEY, 0) + 1);
    }
}
