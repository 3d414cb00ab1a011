using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// The rewarded ad offered on the results screen. After a finished ad: a bet of 50 or more doubles
/// the winnings of a win or returns the stake of a loss; a smaller bet gives 20 gold. The results
/// screen's text box then shows the new amount. One ad is rewarded per SetTextBoxAndWon.
/// </summary>
public class ShowAds : MonoBehaviour
{
    private const string RewardedPlacement = "rewardedVideo";
    public const int MinimumBetForBetReward = 50;
    private const int SmallBetReward = 20;

    private Text _textBox;
    private bool _won;

    /// <summary>
    /// Set by the betting UI when a bet is placed.
    /// </summary>
    public int LastAmountBet { get; set; }

    public bool IsReady()
    {
        return UnityAdsHelper.IsReady();
    }

    public void SetTextBoxAndWon(Text textBox, bool won)
    {
        _textBox = textBox;
        _won = won;
    }

    /// <summary>
    /// Called by the results screen's ad button.
    /// </summary>
    public void ShowAd()
    {
        if (_textBox != null && IsReady())
        {
            UnityAdsHelper.Show(RewardedPlacement, OnAdShown);
        }
    }

    private void OnAdShown(ShowResult result)
    {
        if (result != ShowResult.Finished || _textBox == null)
        {
            return;
        }

        if (LastAmountBet >= MinimumBetForBetReward)
        {
            LocalPlayerStats.AddGold((uint)LastAmountBet);
            _textBox.text = _won
                ? "You won\n" + (LastAmountBet * 2) + " Gold!"
                : "You got your\n" + LastAmountBet + " Gold stake back";
        }
        else
        {
            LocalPlayerStats.AddGold(SmallBetReward);
            _textBox.text = "You got\n" + SmallBetReward + " free Gold!";
        }
        _textBox = null;
    }
}
