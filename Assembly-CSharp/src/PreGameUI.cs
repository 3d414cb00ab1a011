/*
 * Drives the pre-match panel through a fixed sequence: Initialize starts the opponent search,
 * OnMatchFound begins the betting phase, and OnMatchStart fades the panel out. Each entry point
 * checks the expected state first and throws otherwise, so calls made out of order fail. The panel
 * also wires up GoldBettingUI: a confirmed bet fires the one-shot ready callback, and the exit
 * button cancels before a match is found and exits after.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages PreGameUI presence
/// </summary>
public class PreGameUI : MonoBehaviour {

    [SerializeField] private GameObject _goldBettingParent;

    [SerializeField] private Text _opponentStatus;
    [SerializeField] private Image _opponentImage;
    [SerializeField] private Text _opponentName;
    [SerializeField] private Text _opponentWins;

    [SerializeField] private GoldBettingUI goldBettingUI;
    [SerializeField] private CanvasGroup canvasGroup;

    [SerializeField] private GameObject _goButton;

    private enum State {
        WaitingForInitialization,
        LookingForOpponent,
        WaitingForReady,
        FadingOut,
    }
    /// <summary>
    /// Starts as WaitingForInitialization, the enum's default, and OnExit returns it there.
    /// </summary>
    private State _state;

    private Action _readyUpClicked;
    private Coroutine _fadeout;

    public void Initialize(Action readyUpClicked, Action cancelClicked, Action exitClicked) {
        CheckStateIs(State.WaitingForInitialization);

        _goButton.SetActive(false);
        
        // Cancels any fade still running and caches the wins template before blanking it, since
        // SetOpponentFields fills the template later.
        if(_fadeout != null) {
            StopCoroutine(_fadeout);
            _fadeout = null;
        }
        _opponentImage.enabled = false;
        _winsOriginalText = _opponentWins.text;
        _opponentWins.text = string.Empty;

        _readyUpClicked = readyUpClicked;

        _state = State.LookingForOpponent;
        _opponentName.text = string.Empty;
        _goldBettingParent.SetActive(true);
        _opponentStatus.text = "Looking for\nRival";
        canvasGroup.alpha = 1;

        gameObject.SetActive(true);

        // Confirming a bet calls OnReadyClicked, which throws unless a match has been found.
        goldBettingUI.onBetConfirmed += OnReadyClicked;
        goldBettingUI.onExitPressed += cancelClicked;
        goldBettingUI.onBettingAmountPressed += OnBettingAmountClicked;
        _exitClicked = exitClicked;
        this._cancelClicked = cancelClicked;
    }

    public void OnBettingAmountClicked() {
        CheckStateIs(State.WaitingForReady);
    }

    // This gets triggered when the first callbacks come back from the matchmaker.

    public void OnMatchFound() {
        // Clearing the countdown timer stops Update from overwriting the status text.
        _opponentCountdownTimer = null;
        CheckStateIs(State.LookingForOpponent);
        _opponentImage.enabled = true;

        // From here on, the exit button runs the exit callback instead of the cancel one.
        goldBettingUI.onExitPressed += _exitClicked;
        goldBettingUI.onExitPressed -= _cancelClicked;
        _opponentStatus.text = "Rival is\nBETTING";
        _state = State.WaitingForReady;

        _goButton.SetActive(true);
    }

    // These are triggered by the callbacks that indicate full names for each player

    public void SetOpponentName(string opponentName) {
        CheckStateIs(State.WaitingForReady);
        _opponentName.text = opponentName;
    }

    public void SetOpponentFields(string opponentName, int numWins) {
        _opponentName.text = opponentName;
        // No state check is made here. It relies on the template that Initialize cached.
        _opponentWins.text = _winsOriginalText.Replace("[w]", numWins.ToString());
    }

    public void SetLocalPlayerName(string playerName) {
        CheckStateIs(State.WaitingForReady);
    }

    private string _winsOriginalText;

    // These get triggered as a result of the initial button press and network callbacks
    public void OnLocalPlayerReady(Timer autoReadyUpTimer) {
        _opponentCountdownTimer = null;
        CheckStateIs(State.WaitingForReady);
        goldBettingUI.SetTimer(autoReadyUpTimer);
        _opponentStatus.text = "Waiting\nfor Rival";
    }

    public void OnOpponentReady(Timer autoReadyUpTimer) {
        _opponentCountdownTimer = null;
        CheckStateIs(State.WaitingForReady);
        goldBettingUI.SetTimer(autoReadyUpTimer);
        _opponentStatus.text = "Rival\nREADY";
    }

    private Timer _opponentCountdownTimer;
    private Action _exitClicked;
    private Action _cancelClicked;

    public void CountingDownForOpponent(Timer timer) {
        _opponentCountdownTimer = timer;
    }

    private void Update() {
        if(_opponentCountdownTimer != null) {
            // While a countdown timer is set, the status text is rewritten every frame with the
            // seconds remaining.
            _opponentStatus.text = "Searching for\nOpponent... " + _opponentCountdownTimer.TimeRemaining.ToString("n0") + "\nSeconds Left";
        }
    }

    public Coroutine OnMatchStart() {
        CheckStateIs(State.WaitingForReady);
        _state = State.FadingOut;
        // The Coroutine is returned so a caller can wait for the fade.
        return _fadeout = StartCoroutine(Fadeout());
    }
    

    public void OnReadyClicked() {
        CheckStateIs(State.WaitingForReady);
        // The ready callback fires at most once. Later confirms still pass the state check but do
        // nothing.
        if(_readyUpClicked != null) {
            _readyUpClicked();
            _readyUpClicked = null;
        }
    }

    private IEnumerator Fadeout() {
        // After a half-second pause, the scene Animator's InGame flag is set. Alpha then falls
        // linearly to 0 over 0.25 s before the panel deactivates; at t = 0.1, alpha is 0.6.
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("SCENE").GetComponent<Animator>().SetBool("InGame", true);
        
        float t = 0;
        while(t < 0.25f) {
            t += Time.deltaTime;
            canvasGroup.alpha = 1 - (t / 0.25f);
            yield return null;
        }

        canvasGroup.alpha = 0;
        gameObject.SetActive(false);
        _fadeout = null;

    }

    private void CheckStateIs(State state) {
        if(this._state != state) {
            // The message names the current state, not the expected one.
            throw new System.Exception("Invalid state transition from state \"" + _state + "\"");
        }
    }

    public void OnExit() {
        _state = State.WaitingForInitialization;
        _opponentWins.text = _opponentName.text = string.Empty;
        Destroy(gameObject);
    }
}
