/*
 * Drives the app's top-level screen flow as a small state machine of main menu, tutorial, match
 * and results. Each screen or match it builds stores its teardown in _destroyCurrent, and the next
 * transition invokes that before building the next one. An online or AI match is built from a
 * network proxy, a RematchRequestController and a MatchController. The proxy is kept in
 * _lastUsedNetworkProxy so a rematch can reuse it and exit paths can close it. Callbacks from
 * menus, matches and the results screen move the state, and CheckStateIs throws when a callback
 * arrives in a state it does not expect.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;

public class FlowController : MonoBehaviour, MainMenuListener, MatchControllerListener
{
    #region serialized
    [SerializeField] private MainMenuUI _mainMenuPrefab;
    [SerializeField] private PreGameUI _preGamePrefab;
    [SerializeField] private InGameUI _inGamePrefab;
    [SerializeField] private TutorialMatch _tutorialPrefab;
    [SerializeField] private ResultsScreen _results;
    [SerializeField] private RateAppController _rateAppMenuController;
    /// <summary>
    /// Seconds to search for a human opponent before falling back to an AI duel. Both the match's
    /// searching countdown and StartAIDuelIfNoHumanPlayersAvailable use it.
    /// </summary>
    [SerializeField] private float _timeToWaitForHumanPlayerBeforeStartingAIDuel;
    #endregion

    private enum State
    {
        MainMenu,
        InTutorial,
        InMatch,
        ShowingResults
    }

    public static event Action onEnterMainMenu;
    public static event Action onEnterResultsScreen;

    private RematchRequestController _rematchRequestController;

    /// <summary>
    /// Teardown of the current screen or match. Transitions invoke it before building the next
    /// screen, then replace it or set it to null.
    /// </summary>
    private Action _destroyCurrent;
    /// <summary>
    /// Null until ShowMainMenu first runs; CheckStateIs treats null as an invalid state.
    /// </summary>
    private State? _state;

    /// <summary>
    /// Set by ShowMainMenu while no match has been played. Update consumes it once to start the
    /// tutorial from that menu.
    /// </summary>
    private bool _inTutorialStartMode = false;
    private MainMenuUI _tutorialMenu = null;

	void Start ()
    {
        Misara.StartSession(string.Empty);
        // Every Unity log of type Error or Exception is forwarded to LogCallback and sent as an
        // analytics event; warnings and plain logs are ignored.
        Application.logMessageReceived += LogCallback;
        ShowMainMenu( null );
	}

    private void LogCallback(string logString, string stackTrace, LogType type)
    {
        if( type == LogType.Error || type == LogType.Exception )
        {
            Dictionary< string, object > eventParameters = new Dictionary<string, object>();
            eventParameters.Add("exception_message", logString );
            eventParameters.Add("stack_trace", stackTrace );
            Misara.SendEvent( "unity_exception", eventParameters );
        }
    }

    private NetworkProxy _lastUsedNetworkProxy;

    /// <summary>
    /// The last proxy is exited when the controller goes, not when the app loses or regains focus,
    /// so a match survives a switch to another app and back.
    /// </summary>
    private void OnDestroy()
    {
        if( _lastUsedNetworkProxy != null )
        {
            _lastUsedNetworkProxy.OnExit();
        }
    }

    private void ShowMainMenu( string errorMessage )
    {
        _state = State.MainMenu;
        MainMenuUI mainMenu = Instantiate(_mainMenuPrefab);
        // A null message shows the normal menu with the rate-app controller; any other message
        // uses the error overload instead.
        if(errorMessage == null) mainMenu.Initialize( this, _rateAppMenuController );
        else
        {
            // Debug.Log is the project's no-op wrapper, so the error text appears only on the
            // menu.
            Debug.Log(errorMessage);
            mainMenu.Initialize( this, errorMessage );
        }
        _destroyCurrent = mainMenu.OnExit;

        onEnterMainMenu.SafeInvoke();

        foreach (var camera in Showdown.Instance.sceneCameras)
        {
            camera.enabled = false;
        }

        // With no recorded matches, the menu is kept so Update can launch the tutorial from it;
        // otherwise the tutorial splash object is hidden.
        if (LocalPlayerStats.MatchesPlayed == 0)
        {
            _inTutorialStartMode = true;
            _tutorialMenu = mainMenu;
        }
        else
        {
            GameObject splash = GameObject.FindGameObjectWithTag("TutorialSplash");
            splash.SetActive(false);
        }
    }

    private void Update()
    {
        // The flag is cleared before the click is simulated, and a match is counted afterwards.
        // MatchesPlayed is therefore no longer 0 when the tutorial returns to the menu, so the
        // tutorial is not restarted.
        if( _inTutorialStartMode)
        {
            Misara.SendEvent("shown_splash_before_tutorial", new Dictionary<string, object> { { "shown", "true" } } );
            _inTutorialStartMode = false;
            _tutorialMenu.OnStartTutorialMatchClicked();
            LocalPlayerStats.AddMatchPlayed();
            _tutorialMenu = null;
        }
    }

    /// <summary>
    /// Called from the button gameObject on the main menu
    /// </summary>
    public void StartDuel()
    {
        CheckStateIs( State.MainMenu );
        _destroyCurrent.SafeInvoke();
        _state = State.InMatch;

		// The proxy is created first because the rematch controller and the match both take it.
		// Initialize then binds the proxy to the new match.
		_lastUsedNetworkProxy = new PhotonMultiplayerProxy();
        _rematchRequestController = new RematchRequestController(_lastUsedNetworkProxy, StartRematch, OnRematchRequestUnsuccesful);
		var match = new MatchController(this, Instantiate(_preGamePrefab), Instantiate(_inGamePrefab), _lastUsedNetworkProxy, _rematchRequestController, _rateAppMenuController );
		_lastUsedNetworkProxy.Initialize(match);
        _destroyCurrent = match.OnExit;

        // Only online duels start the search countdown; StartAiDuel skips it.
        match.SetupSearchingCountdown(_timeToWaitForHumanPlayerBeforeStartingAIDuel);

        Misara.SendEvent("Start_Duel", new Dictionary<string, object> { { "game_type" , "Online_duel" } } );
    }

    public void StartAiDuel()
    {
        CheckStateIs( State.MainMenu );
        _destroyCurrent.SafeInvoke();
        _state = State.InMatch;

        // Built the same way as StartDuel, but with an AI proxy and no countdown.
        // StartAIDuelAfterTimeOut also reaches this path after resetting the state to MainMenu.
        _lastUsedNetworkProxy = new AiMultiplayerProxy();
        _rematchRequestController = new RematchRequestController(_lastUsedNetworkProxy, StartRematch, OnRematchRequestUnsuccesful);
        var match = new MatchController(this, Instantiate(_preGamePrefab), Instantiate(_inGamePrefab), _lastUsedNetworkProxy, _rematchRequestController, _rateAppMenuController );
        _lastUsedNetworkProxy.Initialize(match);
        _destroyCurrent = match.OnExit;

        Misara.SendEvent("Start_Duel", new Dictionary<string, object> { { "game_type" , "Offline_duel" } } );
    }

    public void StartTutorialMatch()
    {
        // There is no state check here, so it can be entered from any state. No proxy is created,
        // so _lastUsedNetworkProxy keeps its previous value.
        _destroyCurrent.SafeInvoke();
        _state = State.InTutorial;
        var match = Instantiate(_tutorialPrefab);
        match.Initialize(this);
        _destroyCurrent = match.OnExit;
        Misara.SendEvent("Start_Duel", new Dictionary<string, object> { { "game_type" , "Tutorial" } } );
    }

    public void StartRematch()
    {
        Debug.Log( "StartRematch" );
        if( _lastUsedNetworkProxy == null )
        {
            Debug.LogError("Cannot rematch because there is no existing network proxy");
            return;
        }

        // Make sure results screen is hidden
        _results.HideResults();

        // Refresh match state
        _state = State.InMatch;

        // The existing proxy is reused, and null is passed for the rate-app controller.
        _rematchRequestController = new RematchRequestController(_lastUsedNetworkProxy, StartRematch, OnRematchRequestUnsuccesful);
        var match = new MatchController(this, Instantiate(_preGamePrefab), Instantiate(_inGamePrefab), _lastUsedNetworkProxy, _rematchRequestController, null );

        _lastUsedNetworkProxy.SetNewListener(match); // NOTE: This has to happen before OnNetworkMatchReady()
        // The match starts as already connected and uses the proxy's server role, so no opponent
        // search runs.
        match.OnNetworkMatchReady( _lastUsedNetworkProxy.IsServer );

        _destroyCurrent = match.OnExit;
    }

    //MainMenuListener
    public void OnConnectionLost()
    {
        CheckStateIs(State.InMatch);

        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;
        ShowMainMenu("CONNECTION LOST");
        _lastUsedNetworkProxy.OnExit();
    }

    public void OnOpponentDisconnected()
    {
        // Mid-match, the player gets the most recent bet back and returns to the menu. On the
        // results screen only the rematch option is removed. In any other state nothing happens.
        if( _state == State.InMatch )
        {
            _destroyCurrent.SafeInvoke();
            _destroyCurrent = null;
            ShowMainMenu( "OPPONENT DISCONNECTED" );
            LocalPlayerStats.AddGold((uint)GoldBettingLogic.MostRecentBet);
            Debug.Log( "Returning " + GoldBettingLogic.MostRecentBet + "!" );

            _lastUsedNetworkProxy.OnExit();
        }
        else if( _state == State.ShowingResults )
        {
            _results.HideRematchOption();
        }
    }

    public void OnLocalPlayerLeftMatch()
    {
        // This exit path, unlike the others, has no state check.
        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;
        ShowMainMenu( null );
        _lastUsedNetworkProxy.OnExit();
    }

    //MatchControllerListener
    public void OnFailedToStartMatch(MatchStartFailureReason reason)
    {
        CheckStateIs(State.InMatch);

        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;

        // The reason enum is turned into its name by string concatenation.
        Misara.SendEvent("Failed_Duel", new Dictionary<string, object> { { "reason" , "" + reason } });
        // Authentication failure and user cancellation each get their own menu. Every other reason
        // is logged as an error and shown as a failure to find an opponent.
        switch (reason)
        {
            case MatchStartFailureReason.AuthenticationFail:
                ShowMainMenu( "COULDN'T LOG IN" );
                break;
            case MatchStartFailureReason.UserCancelledAction:
                ShowMainMenu( null );
                break;
            default:
                Debug.LogError( "Unknown failure trying to start match: \"" + reason + "\"" );
                ShowMainMenu( "FAILED TO FIND OPPONENT" );
                break;
        }

        _lastUsedNetworkProxy.OnExit();

    }

    public void OnFailedToFindOpponent()
    {
        // The coroutine handle is stored so StopPlayerFindTimeoutCoroutine can stop it.
        _playerFindTimeout = StartCoroutine(StartAIDuelIfNoHumanPlayersAvailable());
    }

    /// <summary>
    /// Polls once per frame and ends early through _playerFound, or when StopPlayerFindTimeoutCoroutine
    /// stops it. With a 10 s wait at 60 fps that is about 600 frames.
    /// </summary>
    private IEnumerator StartAIDuelIfNoHumanPlayersAvailable()
    {
        _playerFound = false;
        float t = 0;
        while(t < _timeToWaitForHumanPlayerBeforeStartingAIDuel)
        {
            // Time is added before _playerFound is checked, so a find reported during the wait
            // ends the loop on its next frame.
            t += Time.deltaTime;

            // while waiting, if the player found a player, stop the coroutine
            if (_playerFound)
            {
                yield break;
            }

            yield return null;
        }

        // With a wait of zero or less the loop body never runs, and the AI duel starts at once.
        StartAIDuelAfterTimeOut();
    }

    private bool _playerFound;
    private Coroutine _playerFindTimeout;
    public void StopPlayerFindTimeoutCoroutine()
    {
        // The flag and StopCoroutine each end the wait, so the flag still works when no handle is
        // stored.
        _playerFound = true;
        if (_playerFindTimeout != null)
            StopCoroutine(_playerFindTimeout);
    }

    public void AutoConnectToAI()
    {
      // This goes through the same path as the timeout, so it requires the InMatch state.
      StartAIDuelAfterTimeOut();
    }

    private void StartAIDuelAfterTimeOut()
    {
        Debug.Log("Couldn't join human player, starting AI duel" );
        CheckStateIs(State.InMatch);
        // The state goes back to MainMenu so that StartAiDuel's CheckStateIs(MainMenu) passes.
        _state = State.MainMenu;

        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;

        // The online proxy is exited before StartAiDuel replaces it with an AI proxy.
        _lastUsedNetworkProxy.OnExit();
        StartAiDuel();
    }

    public void OnAutoplayFailed()
    {
        CheckStateIs( State.InMatch );

        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;

        this.ShowMainMenu("ERROR 131");
    }

    public void ShowResults(MatchResult result)
    {
        CheckStateIs( State.InMatch );
        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;

        //NOTE: No need to wait for user input to switch state at this point, just showing up results screen
        _state = State.ShowingResults;
        // The first callback is Continue: it exits the proxy and returns to the menu. The second
        // is Rematch: it keeps the proxy and sends a request, and the controller later calls
        // StartRematch or OnRematchRequestUnsuccesful.
        _results.ShowResults(result,
        ()=>
        {
            CheckStateIs( State.ShowingResults );
            //Continue button
            _lastUsedNetworkProxy.OnExit();
            _results.HideResults();
            ShowMainMenu( null );
        },
        ()=>
        {
            CheckStateIs( State.ShowingResults );
            // Rematch
            _results.HideResults();
            _rematchRequestController.SendRequest();
        } );

        onEnterResultsScreen.SafeInvoke();
    }

    public void ShowResultsOfTutorial(MatchResult result)
    {
        _destroyCurrent.SafeInvoke();
        _destroyCurrent = null;

        _state = State.ShowingResults;
        // Rematch is passed as null. Continue exits no proxy, because the tutorial path never
        // creates one.
        _results.ShowResults(result, () =>
        {
            CheckStateIs(State.ShowingResults);
            _results.HideResults();

            ShowMainMenu( null );
        }, null);
        onEnterResultsScreen.SafeInvoke();
    }

    private void OnRematchRequestUnsuccesful()
    {
        _lastUsedNetworkProxy.OnExit();
        _results.HideResults();
        ShowMainMenu( null );
    }

    private void CheckStateIs( State state )
    {
        // This throws System.Exception naming the current state; a null state prints as an empty
        // string.
        if( !_state.HasValue || _state != state )
            throw new Exception("Invalid transition from state " + _state.ToString());
    }
}
