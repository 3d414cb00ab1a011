/*
 * Drives the main menu screen. An owner calls one Initialize overload with a listener, and the
 * public button handlers then either hand control back through that listener, swap the menu,
 * how-to-play and rate panels, or open external pages. Initialize reads
 * LocalPlayerStats.MatchesPlayed to pick which play buttons appear. Most handlers send a
 * First_Session_Button_Pressed event through Misara only when that count is exactly 1. The rate
 * handlers record the player's choice on the RateAppController stored by Initialize.
 */
using UnityEngine;
using DG.Tweening;

public class MainMenuUI : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize; the duel and tutorial handlers forward to it.
    /// </summary>
    MainMenuListener _listener = null;
    [SerializeField]
    private GameObject _mainMenu;
    [SerializeField]
    private GameObject _howToPlay;
    [SerializeField]
    private GameObject _rateAppMenu;
    [SerializeField]
    private string _feedbackAddress = string.Empty;
    [SerializeField]
    private string _feedbackSubject = string.Empty;
    [SerializeField]
    private string _feedbackBody = string.Empty;
    [SerializeField]
    private InGameUITextbox _textbox;
    /// <summary>
    /// Inspector switch that forces the rate popup on the next Initialize that receives a
    /// controller; it is cleared once used.
    /// </summary>
    [SerializeField]
    private bool _showRatePopup = false;
    [SerializeField]
    private GameObject _onlineButton;
    [SerializeField]
    private GameObject _AIButton;
    [SerializeField]
    private GameObject _firstTimePlayingButton;

    private RateAppController _rateAppController = null;

    public void Initialize(MainMenuListener listener, RateAppController rateAppController = null)
    {
        _listener = listener;
        _textbox.Show(string.Empty, 0f, 0f);
        _rateAppController = rateAppController;

        // The popup is only considered when a controller is passed. The error-message overload
        // passes none, so it never shows the popup.
        if (_rateAppController != null)
        {
            if (_rateAppController.RateAppMenuShouldShow() || _showRatePopup)
            {
                ShowRatePopup();
                // Cleared so that a later Initialize on this instance shows the popup only when
                // the controller asks for it.
                _showRatePopup = false;
            }
        }

        // Scores are reported on every Initialize, before the button setup.
        GooglePlayGamesService.ReportHighScores(LocalPlayerStats.Wins, LocalPlayerStats.Gold);

        Debug.Log("Matches played is: " + LocalPlayerStats.MatchesPlayed);
        // With 0 matches it sends a new-player event and leaves the three buttons as the scene set
        // them. With exactly 1 only the first-time button is visible. Any other count shows the
        // online and AI buttons and hides the first-time one.
        if (LocalPlayerStats.MatchesPlayed == 0)
        {
            Misara.SendEvent("Probably_New_Player", 
                new System.Collections.Generic.Dictionary<string, object>() { { "shown", "true" } });
        }
        else if (LocalPlayerStats.MatchesPlayed == 1)
        {
            _firstTimePlayingButton.SetActive(true);
            _onlineButton.SetActive(false);
            _AIButton.SetActive(false);
        }
        else
        {
            _firstTimePlayingButton.SetActive(false);
            _onlineButton.SetActive(true);
            _AIButton.SetActive(true);
        }
    }

    public void Initialize(MainMenuListener listener, string errorMessage)
    {
        // The error text is shown after the base Initialize, whose own Show call with an empty
        // message would otherwise run last.
        Initialize(listener);
        _textbox.Show(errorMessage, 5f, 0.75f);
    }

    public void ShowRatePopup()
    {
        Misara.SendEvent("Rate_Game",
            new System.Collections.Generic.Dictionary<string, object>() { { "shown", "true" } });
        _rateAppMenu.SetActive(true);

        float punchAmount = 0.2f;
        float duration = 0.4f;

        // Punches the panel's first child by 0.2 on each axis over 0.4 seconds, with vibrato 10
        // and elasticity 1, so the rate panel needs at least one child.
        _rateAppMenu.transform.GetChild(0).DOPunchScale(
            Vector3.one * punchAmount,
            duration,
            10,
            1.0f);
    }

    public void OnExit()
    {
        // Removes the whole menu GameObject, not just this component.
        Destroy(this.gameObject);
    }

    public void OnHowToPlayClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "how_to_play" } });
        }

        _textbox.Show(string.Empty, 0f, 0f);
        _howToPlay.SetActive(true);
        _mainMenu.SetActive(false);
    }

    public void OnStartAIDuelClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "ai" } });
        }

        _listener.StartAiDuel();
        // Destroy(this) removes only this component; the GameObject and its panels stay in the
        // scene.
        Destroy(this);
    }

    public void OnStartDuelClicked()
    {
        if(LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "online" } });
        }

        _listener.StartDuel();
        Destroy(this);
    }

    public void OnHowToPlayBackClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "how_to_play_back" } });
        }
        _howToPlay.SetActive(false);
        _mainMenu.SetActive(true);
    }

    public void OnStartTutorialMatchClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "start_tutorial" } });
        }
        // Unlike the duel handlers, this leaves the component in place.
        _listener.StartTutorialMatch();
    }

    public void OnFeedbackClicked()
    {
        SendEmail();
    }

    public void OnRateClicked()
    {
        Misara.SendEvent("Rate_Game_Clicked",
            new System.Collections.Generic.Dictionary<string, object>() { { "shown", "true" } });
        _rateAppMenu.SetActive(false);
        // Rating also stops future popups before the store page for Application.bundleIdentifier
        // opens.
        _rateAppController.SetNeverShowRateAppMenu();
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }

    public void OnRateLaterClicked()
    {
        Misara.SendEvent("Rate_Game_Later_Clicked",
            new System.Collections.Generic.Dictionary<string, object>() { { "shown", "true" } });
        // Both calls record the postponement on the controller before the panel closes.
        _rateAppController.AddLaterPressed();
        _rateAppController.SetLaterPressedTime();
        _rateAppMenu.SetActive(false);
    }

    public void OnRateNeverClicked()
    {
        Misara.SendEvent("Rate_Game_Never_Clicked",
            new System.Collections.Generic.Dictionary<string, object>() { { "shown", "true" } });
        _rateAppController.SetNeverShowRateAppMenu();
        _rateAppMenu.SetActive(false);
    }

    void SendEmail()
    {
        Debug.Log("Sending Support email");
        string email = _feedbackAddress;
        string subject = MyEscapeURL(_feedbackSubject);
        string body = MyEscapeURL(_feedbackBody);
        // The address is inserted as is; only the subject and body are escaped.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void OnAchievementsClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "achievements" } });
        }

        GooglePlayGamesService.OpenAchievementsUI();
    }

    public void OnLeaderboardsClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "leaderboards" } });
        }

        GooglePlayGamesService.OpenLeaderboardsUI();
    }

    public void OnGooglePlayButtonClicked()
    {
        if (LocalPlayerStats.MatchesPlayed == 1)
        {
            Misara.SendEvent("First_Session_Button_Pressed",
                new System.Collections.Generic.Dictionary<string, object>() { { "button_press", "google_play" } });
        }

        GooglePlayGamesService.AuthenticateUser();
    }
}
