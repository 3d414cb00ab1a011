/*
 * Runs the end-of-match showdown for two five-card hands and the reward screens that follow it.
 * ShowResults stores the result and the two callbacks, sorts both hands, and passes the Animate
 * coroutine to Job.make. Animate plays the cowboy duel, reveals the cards, labels the hand ranks
 * and tints the panels, and then shows a tap prompt. TapToContinue starts AnimateWinningsScreen,
 * which shows the bet reward, an optional ad offer and any extra rewards, and then shows the exit
 * and rematch buttons for whichever callbacks were given. HideResults puts the labels, panels and
 * cowboy animators back; _mainCam is cached by TapToContinue and reused by BackToResults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ResultsScreen : MonoBehaviour
{
    /// <summary>
    /// All of these are seconds passed to WaitForSeconds inside the coroutines below.
    /// </summary>
    [Header("Results Screen Timings")]
    [SerializeField] private float initialDelay = 0.5f;
    [SerializeField] private float winnerHitDelay = 2f;
    [SerializeField] private float tapToContinueDelay = 2f;
    [SerializeField] private float winnerScreenDelay = 0.3f;
    [SerializeField] private float betRewardDelay = 2f;
    [SerializeField] private float firstButtonRevealDelay = 2f;
    [SerializeField] private float secondButtonRevealDelay = .5f;

    [SerializeField] private Text opponentHandRankText;
    [SerializeField] private Text myHandRankText;
    [SerializeField] private Text opponentResultText;
    [SerializeField] private Text myResultText;
    [SerializeField] private GameObject drawReturnsRoot;
    [SerializeField] private GameObject winningsRoot;
    [SerializeField] private GameObject losingsRoot;
    [SerializeField] private GameObject adButtonRoot;
    [SerializeField] private GameObject tapToContinueRoot;
    [SerializeField] private GameObject betTierUnlockedRoot;
    [SerializeField] private GameObject exitButton;
    [SerializeField] private GameObject rematchButton;
    [SerializeField] private ShowAds adsManager;

    [Header("Win/Loss Text Animation")]
    [SerializeField] private Vector3 _wlPunch = Vector3.one;
    [SerializeField] private float _wlPunchScalar = 1.0f;
    [SerializeField] private float _wlPunchDur = 1.0f;

    [Header("Win Screen Popup Animation")]
    [SerializeField] private Vector3 _wPunch = Vector3.one;
    [SerializeField] private float _wPunchScalar = 1.0f;
    [SerializeField] private float _wPunchDur = 1.0f;

    [SerializeField]
    private Animator _playerCowboyAnimator = null;
    [SerializeField]
    private Animator _opponentCowboyAnimator = null;

    [SerializeField]
    private Animator _introAnimator = null;

    [Header("Win/Loss Panel Backgrounds")]
    [SerializeField]
    private Image _opponentPanel = null;
    [SerializeField]
    private Image _playerPanel = null;
    [SerializeField]
    private Color _winTint;
    [SerializeField]
    private Color _loseTint;
    [SerializeField]
    private Color _drawTint;
    [SerializeField]
    private Sprite _winnerSprite = null;
    [SerializeField]
    private Sprite _loserSprite = null;
    [SerializeField]
    private Sprite _drawSprite = null;

    [SerializeField]
    private GameObject _winningsPanel = null;

    /// <summary>
    /// Stays null until PlayTierUpgrade first runs, and is read back by HideResults.
    /// </summary>
    private string betTierOriginalText = null;

    /// <summary>
    /// ShowResults sets these. A null callback keeps its button hidden and turns Exit or Rematch
    /// into a no-op.
    /// </summary>
    private Action _onContinue;
    private Action _onRematch;
    private MatchResult _matchResult;

    /// <summary>
    /// Assigned in TapToContinue and dereferenced in BackToResults, so BackToResults depends on
    /// TapToContinue having run first.
    /// </summary>
    private Camera _mainCam = null;

    /// <summary>
    /// Each string names a parameterless method declared below, DebugPlayReward and
    /// DebugWinLossText.
    /// </summary>
    [ExposedMethod("DebugPlayReward")]
    public string DebugReward = "Debug reward popup";
    [ExposedMethod("DebugWinLossText")]
    public string DebugWinLoss = "Debug win/loss text anim";

    /// <summary>
    /// Deals the first five cards of a randomly seeded deck to the player and the next five to the
    /// opponent. The tutorial flag prevents the achievement call, and the null callbacks leave both
    /// end buttons hidden.
    /// </summary>
    [ContextMenu("Test")]
    void Test()
    {
        CardDescriptor[] deck = CardDescriptor.CreateShuffledDeck(UnityEngine.Random.Range(int.MinValue, int.MaxValue));
        CardDescriptor[] playerCards = new CardDescriptor[5];
        CardDescriptor[] opponentCards = new CardDescriptor[5];
        for (int i = 0; i < 5; i++)
        {
            playerCards[i] = deck[i];
            opponentCards[i] = deck[i + 5];
        }

        ShowResults(new MatchResult
        {
            PlayerHopper = playerCards,
            OpponentHopper = opponentCards,
            IsTutorial = true,
        }, null, null);
    }

    /// <summary>
    /// Copies each hand into a new list before sorting, then assigns the sorted arrays back to
    /// result's hopper fields.
    /// </summary>
    public void ShowResults(MatchResult result, Action onContinue, Action onRematch)
    {
        _matchResult = result;
        _onContinue = onContinue;
        _onRematch = onRematch;

        var playerHopper = SortCards(new List<CardDescriptor>(result.PlayerHopper));
        var opponentHopper = SortCards(new List<CardDescriptor>(result.OpponentHopper));
        // The player's hand reads ascending and the opponent's descending; numbers 2, 5, 9 become
        // 9, 5, 2 for the opponent.
        opponentHopper.Reverse();

        result.PlayerHopper = playerHopper.ToArray();
        result.OpponentHopper = opponentHopper.ToArray();

        Job.make(Animate());
    }

    /// <summary>
    /// Sorts in place and returns the same list: ascending by Number, and by Suit when two Numbers
    /// match, so two sevens are ordered by their Suit comparison.
    /// </summary>
    public List<CardDescriptor> SortCards(List<CardDescriptor> cards)
    {
        cards.Sort((a, b) => {
            int numberComparison = a.Number.CompareTo(b.Number);
            return numberComparison != 0 ? numberComparison : a.Suit.CompareTo(b.Suit);
        });
        return cards;
    }

    /// <summary>
    /// The UI camera stays off while the hands are set face down and the duel plays, and is
    /// switched back on after initialDelay.
    /// </summary>
    IEnumerator Animate()
    {
        var playArea = (PlayArea3D)FindObjectOfType(typeof(PlayArea3D));
        playArea.AssumeResultsPosition();
        playArea.UICam().enabled = false;
        playArea._playerHand.SetCards(_matchResult.PlayerHopper);
        playArea._opponentHand.SetCards(_matchResult.OpponentHopper);
        playArea._playerHand.FlipAllCardsDown();
        playArea._opponentHand.FlipAllCardsDown();
        playArea._playerHand.FinishHandSwap();
        playArea._opponentHand.FinishHandSwap();

        opponentHandRankText.text = string.Empty;
        myHandRankText.text = string.Empty;
        opponentResultText.text = string.Empty;
        myResultText.text = string.Empty;

        tapToContinueRoot.SetActive(false);
        adButtonRoot.SetActive(false);
        winningsRoot.SetActive(false);
        losingsRoot.SetActive(false);
        drawReturnsRoot.SetActive(false);
        betTierUnlockedRoot.SetActive(false);
        exitButton.SetActive(false);
        rematchButton.SetActive(false);
        _winningsPanel.SetActive(false);

        // A draw skips the duel entirely and goes straight to the reveal.
        if (_matchResult.Result != PokerHand.ComparisonResult.Draw)
        {
            // On Win the player is the winner and the opponent the loser; on Loss the roles
            // reverse.
            Animator winnerAnimator = _matchResult.Result == PokerHand.ComparisonResult.Win ? _playerCowboyAnimator : _opponentCowboyAnimator;
            Animator looserAnimator = _matchResult.Result == PokerHand.ComparisonResult.Loss ? _playerCowboyAnimator : _opponentCowboyAnimator;

            // The winner draws 0.05 s before the loser; IsDead is set 0.3 s later, true only for
            // the losing side.
            winnerAnimator.SetBool("Draw", true);
            yield return new WaitForSeconds(0.05f);
            looserAnimator.SetBool("Draw", true);
            yield return new WaitForSeconds(0.3f);

            _playerCowboyAnimator.SetBool("IsDead", _matchResult.Result == PokerHand.ComparisonResult.Loss);
            _opponentCowboyAnimator.SetBool("IsDead", _matchResult.Result == PokerHand.ComparisonResult.Win);

            yield return new WaitForSeconds(1.5f);

            // Only the winner's Draw flag is cleared after 1.5 s. The loser keeps both flags until
            // ResetCowboy runs in HideResults.
            winnerAnimator.SetBool("Draw", false);
        }

        // Activating here makes the results UI appear after the duel, or straight away on a draw.
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(initialDelay);
        playArea.UICam().enabled = true;
        playArea._playerHand.FinalReveal();
        playArea._opponentHand.FinalReveal();

        // Rank is cast to uint to index PokerHandNames, so every rank value must have an entry
        // there.
        var myHand = new PokerHand(_matchResult.PlayerHopper);
        var opponentHand = new PokerHand(_matchResult.OpponentHopper);

        var myHandRank = myHand.Rank;
        var opponentHandRank = opponentHand.Rank;

        // The achievement is keyed by the player's hand rank and is skipped in tutorials.
        if (_matchResult.Result == PokerHand.ComparisonResult.Win && !_matchResult.IsTutorial)
        {
            GooglePlayGamesService.UnlockAchievement(myHandRank);
        }

        opponentHandRankText.text = PokerHand.PokerHandNames[(uint)opponentHandRank];
        myHandRankText.text = PokerHand.PokerHandNames[(uint)myHandRank];

        switch (_matchResult.Result)
        {
            case PokerHand.ComparisonResult.Draw:
                {
                    // Only the player's result text is set. The opponent's is filled only when it
                    // wins.
                    myResultText.text = "Draw";
                    _playerPanel.sprite = _drawSprite;
                    _playerPanel.color = _drawTint;

                    _opponentPanel.sprite = _drawSprite;
                    _opponentPanel.color = _drawTint;
                }
                break;
            // In the Loss branch the opponent's result text is set. In the Win branch it stays
            // empty from the clear above, so only the winner's side shows a headline.
            case PokerHand.ComparisonResult.Loss:
                {
                    _opponentPanel.sprite = _winnerSprite;
                    _opponentPanel.color = _winTint;
                    opponentResultText.text = "Rival Wins!";

                    myResultText.text = "You Lose!";
                    _playerPanel.sprite = _loserSprite;
                    _playerPanel.color = _loseTint;
                }
                break;
            case PokerHand.ComparisonResult.Win:
                {
                    _opponentPanel.sprite = _loserSprite;
                    _opponentPanel.color = _loseTint;

                    myResultText.text = "You Win!";
                    _playerPanel.sprite = _winnerSprite;
                    _playerPanel.color = _winTint;
                }
                break;
        }

        // Scoring cards are highlighted after winnerHitDelay. The winner's result text then gets a
        // punch, which is skipped on a draw.
        yield return new WaitForSeconds(winnerHitDelay);
        playArea._playerHand.HighlightScoringCards(myHand);
        playArea._opponentHand.HighlightScoringCards(opponentHand);

        if (_matchResult.Result != PokerHand.ComparisonResult.Draw)
        {
            Text textToAnimate = _matchResult.Result == PokerHand.ComparisonResult.Win ? myResultText : opponentResultText;
            textToAnimate.transform.DOPunchScale(_wlPunch * _wlPunchScalar, _wlPunchDur, 10);
        }

        // Showing the prompt ends this coroutine; the sequence continues only when TapToContinue
        // is called.
        yield return new WaitForSeconds(tapToContinueDelay);
        tapToContinueRoot.SetActive(true);
    }

    /// <summary>
    /// With the default timings, a win with a bet reward and an ad ready waits 0.3 + 1 + 2 + 2 + 2
    /// = 7.3 s, plus the reward animations, before the exit button appears, and the rematch button
    /// follows 0.5 s later.
    /// </summary>
    IEnumerator AnimateWinningsScreen()
    {
        _winningsPanel.SetActive(true);
        yield return new WaitForSeconds(winnerScreenDelay);

        // BetReward is nullable. A draw shows the returned stake; a win or a loss shows the
        // winnings root with the reward name and waits an extra second.
        if (_matchResult.BetReward != null)
        {
            if (_matchResult.Result == PokerHand.ComparisonResult.Draw)
            {
                drawReturnsRoot.SetActive(true);
                drawReturnsRoot.transform.DOPunchScale(_wPunch * _wPunchScalar, _wPunchDur, 10);
                drawReturnsRoot.GetComponentInChildren<Text>().text = _matchResult.BetReward.Value.Name;
            }
            else
            {
                winningsRoot.SetActive(true);
                winningsRoot.transform.DOPunchScale(_wPunch * _wPunchScalar, _wPunchDur, 10);
                winningsRoot.GetComponentInChildren<Text>().text = _matchResult.BetReward.Value.Name;
                yield return new WaitForSeconds(1);
            }

        }

        // The ad offer is considered only on a non-draw with the ad manager ready. The button
        // itself also needs a bet reward, but the betRewardDelay wait happens either way.
        if (adsManager.IsReady() && _matchResult.Result != PokerHand.ComparisonResult.Draw)
        {
            yield return new WaitForSeconds(betRewardDelay);
            if (_matchResult.BetReward != null)
            {
                adButtonRoot.SetActive(true);
                adButtonRoot.transform.DOPunchScale(_wPunch * _wPunchScalar, _wPunchDur, 10);

                // When the last bet is at or above ShowAds.MinimumBetForBetReward, the offer is to
                // double a win or regain a lost bet.
                if (adsManager.LastAmountBet >= ShowAds.MinimumBetForBetReward)
                {
                    bool hasWon = false;
                    if (_matchResult.Result == PokerHand.ComparisonResult.Win)
                    {
                        adsManager.SetTextBoxAndWon(winningsRoot.GetComponentInChildren<Text>(), true);
                        adButtonRoot.GetComponentInChildren<Text>().text = "Double your winnings, watch an ad!";
                        hasWon = true;
                    }
                    else
                    {
                        adsManager.SetTextBoxAndWon(winningsRoot.GetComponentInChildren<Text>(), false);
                        adButtonRoot.GetComponentInChildren<Text>().text = "Regain your bet, watch an ad!";
                    }
                    
                    var paramss = new Dictionary<string, object>
                    {
                        { "hasWon", hasWon },
                        { "amount_bet" , adsManager.LastAmountBet },
                        { "free20Gold" , false }
                    };
                    Misara.SendEvent("UnityAdAvailable", paramss);
                }
                else
                {
                    // Below the minimum, the offer is 20 gold and SetTextBoxAndWon gets false even
                    // on a win, while the event's hasWon still reports the real result.
                    adsManager.SetTextBoxAndWon(winningsRoot.GetComponentInChildren<Text>(), false);
                    adButtonRoot.GetComponentInChildren<Text>().text = "Gain 20 gold by watching an ad!";

                    bool hasWon = _matchResult.Result == PokerHand.ComparisonResult.Win;
                    
                    var paramss = new Dictionary<string, object>
                    {
                        { "hasWon", hasWon },
                        { "amount_bet" , adsManager.LastAmountBet },
                        { "free20Gold" , true }
                    };
                    Misara.SendEvent("UnityAdAvailable", paramss);
                }
                
                
            }
        }

        // Each reward's coroutine is awaited in turn, so the rewards play one after another rather
        // than together.
        yield return new WaitForSeconds(betRewardDelay);
        if (_matchResult.Rewards != null)
        {
            foreach (var reward in _matchResult.Rewards)
            {
                yield return StartCoroutine(PlayReward(reward));
            }
        }

        
        yield return new WaitForSeconds(firstButtonRevealDelay);
        
        // The exit button shows only when an onContinue callback was given.
        if (_onContinue != null)
        {
            exitButton.SetActive(true);
            exitButton.transform.DOPunchScale(_wPunch * _wPunchScalar, _wPunchDur, 10);
        }

        // The rematch button follows after secondButtonRevealDelay, and its impression event is
        // sent only when the button is shown.
        if (_onRematch != null)
        {
            yield return new WaitForSeconds(secondButtonRevealDelay);
            
            rematchButton.SetActive(true);
            rematchButton.transform.DOPunchScale(_wPunch * _wPunchScalar, _wPunchDur, 10);
            var parms = new Dictionary<string, object>
            {
                { "hasWon", _matchResult.Result == PokerHand.ComparisonResult.Win },
                { "players_current_gold", LocalPlayerStats.Gold},
                { "matches_played", LocalPlayerStats.MatchesPlayed },
            };
            Misara.SendEvent("RematchButtonImpression", parms);
        }
    }

    /// <summary>
    /// Plays a sample TierUpgrade reward on its own, without running the rest of the winnings
    /// sequence.
    /// </summary>
    void DebugPlayReward()
    {
        MatchReward reward = new MatchReward();
        reward.type = RewardType.TierUpgrade;
        reward.Name = "Test reward";
        reward.RewardValue = 1;
        winningsRoot.SetActive(true);
        losingsRoot.SetActive(false);
        StartCoroutine(PlayReward(reward));
    }

    void DebugWinLossText()
    {
        myResultText.transform.DOPunchScale(_wlPunch * _wlPunchScalar, _wlPunchDur, 10);
        opponentResultText.transform.DOPunchScale(_wlPunch * _wlPunchScalar, _wlPunchDur, 10);
    }

    /// <summary>
    /// Only TierUpgrade has an animation. Any other type logs a message and finishes at once, so
    /// the foreach loop moves straight on.
    /// </summary>
    IEnumerator PlayReward(MatchReward reward)
    {
        switch (reward.type)
        {
            case RewardType.TierUpgrade:
                {
                    yield return StartCoroutine(PlayTierUpgrade(reward));
                }
                break;
            default:
                Debug.Log("This type of Reward is not habndle yet");
                break;
        }
    }

    /// <summary>
    /// The ?? keeps the label text from the first call, so HideResults restores the designer's text
    /// rather than a reward name.
    /// </summary>
    IEnumerator PlayTierUpgrade(MatchReward reward)
    {
        betTierUnlockedRoot.SetActive(true);
        var text = betTierUnlockedRoot.GetComponentInChildren<Text>();

        // Keeps the label text so HideResults can put it back; a replay keeps the first one.
        betTierOriginalText = betTierOriginalText ?? text.text;
        text.text = reward.Name;

        float animDuration = 1f;
        // The spin is 360 degrees around z with OutCirc. Scale is then forced to (0, 0, 1) so the
        // OutExpo scale tween grows it from nothing, keeping z at 1. Both last animDuration, and
        // the coroutine waits the same time.
        betTierUnlockedRoot.transform.DOLocalRotate(betTierUnlockedRoot.transform.localEulerAngles + Vector3.forward * 360f, animDuration, RotateMode.FastBeyond360).SetEase(Ease.OutCirc);
        betTierUnlockedRoot.transform.localScale = new Vector3(0f, 0f, 1f);
        betTierUnlockedRoot.transform.DOScale(Vector3.one, animDuration).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(animDuration);
    }

    /// <summary>
    /// Starts the winnings coroutine on this component, hides the prompt, and caches and disables
    /// Camera.main so BackToResults can re-enable that same camera.
    /// </summary>
    public void TapToContinue()
    {
        StartCoroutine(AnimateWinningsScreen());
        tapToContinueRoot.SetActive(false);

        _mainCam = Camera.main;

        _mainCam.enabled = false;
    }

    /// <summary>
    /// Reverses TapToContinue: the cached camera comes back on, the winnings panel hides and the
    /// tap prompt shows again.
    /// </summary>
    public void BackToResults()
    {
        _mainCam.enabled = true;
        _winningsPanel.SetActive(false);
        tapToContinueRoot.SetActive(true);
    }

    /// <summary>
    /// The callback runs before the button is hidden; with no callback nothing happens.
    /// </summary>
    public void Exit()
    {
        if (_onContinue == null) return;
        _onContinue();
        exitButton.SetActive(false);
    }

    /// <summary>
    /// Sends the press event and a ResetClock message to the object tagged 3DUIClock before
    /// invoking the callback, then hides the button.
    /// </summary>
    public void Rematch()
    {
        if (_onRematch == null) return;
        var parms = new Dictionary<string, object>
        {
            { "hasWon", _matchResult.Result == PokerHand.ComparisonResult.Win },
            { "players_current_gold", LocalPlayerStats.Gold},
            { "matches_played", LocalPlayerStats.MatchesPlayed },
        };
        Misara.SendEvent("RematchButtonPressed", parms);
        GameObject.FindGameObjectWithTag("3DUIClock").SendMessage("ResetClock");
        _onRematch();
        rematchButton.SetActive(false);
    }

    public void HideRematchOption()
    {
        rematchButton.SetActive(false);
    }

    /// <summary>
    /// Within this class the tier root is active only after PlayTierUpgrade has stored
    /// betTierOriginalText, so the restore is not given a null here. The check runs before this
    /// object is deactivated, since activeInHierarchy also depends on ancestors.
    /// </summary>
    public void HideResults()
    {
        if (betTierUnlockedRoot.activeInHierarchy)
        {
            betTierUnlockedRoot.GetComponentInChildren<Text>().text = betTierOriginalText;
        }
        gameObject.SetActive(false);
        _introAnimator.SetBool("InGame", false);
        ResetCowboy(_playerCowboyAnimator);
        ResetCowboy(_opponentCowboyAnimator);

        _playerPanel.sprite = null;
        // Panels are cleared to no sprite and a transparent colour until the next result sets
        // them.
        _playerPanel.color = Color.clear;
        _opponentPanel.sprite = null;
        _opponentPanel.color = Color.clear;

        var playArea = (PlayArea3D)FindObjectOfType(typeof(PlayArea3D));
        playArea.Reset3DUI();
    }

    /// <summary>
    /// Clears the two animator flags that Animate sets during the duel.
    /// </summary>
    static void ResetCowboy(Animator animator)
    {
        animator.SetBool("Draw", false);
        animator.SetBool("IsDead", false);
    }
}
