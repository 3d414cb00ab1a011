/*
 * Decides at scene start whether to offer a daily login reward, and grants it when claimed. Start
 * compares today's date with the date last saved in PlayerPrefs. If a new day has begun, it opens
 * the UI controller at the current streak position, resetting the streak when days were missed.
 * GiveDailyReward pays the reward at that position, saves streak plus one with today's date, and
 * hides the UI. Streak and date are written only on a claim, so an unclaimed offer is shown again
 * on the next start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyReward : MonoBehaviour
{
    [SerializeField]
    private DailyRewardUIController uiController;

    [SerializeField]
    private List<uint> dailyRewardsToReceive;
    [SerializeField]
    private List<bool> dailyRewardsInCoins;

    private int consecutiveLogins;

    private static string CONSECUTIVE_LOGINS_KEY = "Daily_Rewards_Consecutive_Logins";
    private static string LAST_LOGIN_DAY_KEY = "Daily_Rewards_Last_Login_Day";
    private static string LAST_LOGIN_MONTH_KEY = "Daily_Rewards_Last_Login_Month";
    private static string LAST_LOGIN_YEAR_KEY = "Daily_Rewards_Last_Login_Year";

    void Start()
    {
        // Players with no matches played get no reward offer.
        if (LocalPlayerStats.MatchesPlayed == 0)
        {
            return;
        }

        consecutiveLogins = GetPlayerPrefsWithKey(CONSECUTIVE_LOGINS_KEY);
        int lastLoginDay = GetPlayerPrefsWithKey(LAST_LOGIN_DAY_KEY);
        int lastLoginMonth = GetPlayerPrefsWithKey(LAST_LOGIN_MONTH_KEY);
        int lastLoginYear = GetPlayerPrefsWithKey(LAST_LOGIN_YEAR_KEY);
        DateTime today = DateTime.Now;

        // Wraps the streak back to the first reward once every entry has been given; with 7
        // rewards, a stored 7 becomes 0.
        if (consecutiveLogins >= dailyRewardsToReceive.Count)
        {
            consecutiveLogins = 0;
        }

        if (today.Day == lastLoginDay && today.Month == lastLoginMonth && today.Year == lastLoginYear)
        {
            // Same Day
            return;
        }

        // Every branch below shows the reward; they differ only in whether the streak is kept. For
        // example, a last claim on 31 March with today 1 April matches this branch (4 - 3 == 1),
        // so the streak continues.
        if (today.Day == 1 && today.Month - lastLoginMonth == 1)
        {
            // Next Month first day
            ShowDailyReward();
        }
        else if (today.Day - lastLoginDay == 1 && lastLoginMonth == today.Month)
        {
            // Next day
            ShowDailyReward();
        }
        else if (today.Day == 1 && today.Month == 1 && today.Year - lastLoginYear == 1)
        {
            // Next Year
            ShowDailyReward();
        }
        else
        {
            // Missed some days
            consecutiveLogins = 0;
            ShowDailyReward();
        }
    }

    public void GiveDailyReward()
    {
        // Repeats the wrap from Start, so the index stays within the reward list.
        if (consecutiveLogins >= dailyRewardsToReceive.Count)
        {
            consecutiveLogins = 0;
        }

        // dailyRewardsInCoins runs parallel to dailyRewardsToReceive: the same index says whether
        // that amount is gold or premium currency.
        if (dailyRewardsInCoins[consecutiveLogins])
            LocalPlayerStats.AddGold(dailyRewardsToReceive[consecutiveLogins]);
        else
            LocalPlayerStats.AddPremiumCurrency(dailyRewardsToReceive[consecutiveLogins]);

        var eventData = new Dictionary<string, object>();
        // The day sent is one-based, so index 0 is reported as day 1.
        eventData.Add("dayClaimed", consecutiveLogins + 1);
        eventData.Add("players_current_gold", LocalPlayerStats.Gold);
        eventData.Add("matches_played", LocalPlayerStats.MatchesPlayed);
        Misara.SendEvent("ClaimedDailyReward", eventData);

        // Saving streak plus one with today's date makes a later Start on the same date return
        // early, and a claim tomorrow continue from the next reward.
        SetPlayerPrefKey(CONSECUTIVE_LOGINS_KEY, consecutiveLogins + 1);
        SetPlayerPrefKey(LAST_LOGIN_DAY_KEY, DateTime.Now.Day);
        SetPlayerPrefKey(LAST_LOGIN_MONTH_KEY, DateTime.Now.Month);
        SetPlayerPrefKey(LAST_LOGIN_YEAR_KEY, DateTime.Now.Year);

        PlayerPrefs.Save();

        uiController.gameObject.SetActive(false);
    }

    private void ShowDailyReward()
    {
        uiController.gameObject.SetActive(true);
        uiController.Begin(dailyRewardsToReceive, consecutiveLogins);
    }

    /// <summary>
    /// Returns 0 for any key never saved, so a first-time player starts at reward 0.
    /// </summary>
    private int GetPlayerPrefsWithKey(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetInt(key);
        }

        return 0;
    }

    private void SetPlayerPrefKey(string key, int toStore)
    {
        PlayerPrefs.SetInt(key, toStore);
    }
}
