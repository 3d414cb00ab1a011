using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily reward panel: one label per day of the streak with its reward, and today's reward.
/// Its claim button calls DailyReward.GiveDailyReward, which closes it.
/// </summary>
public class DailyRewardUIController : MonoBehaviour
{
    [SerializeField]
    private Text[] _dayTexts;
    [SerializeField]
    private Text _todayRewardText;

    public void Begin(List<uint> rewards, int dayIndex)
    {
        for (int i = 0; i < _dayTexts.Length; i++)
        {
            bool hasReward = i < rewards.Count;
            _dayTexts[i].gameObject.SetActive(hasReward);
            if (hasReward)
            {
                _dayTexts[i].text = "Day " + (i + 1) + "\n" + rewards[i];
            }
        }
        _todayRewardText.text = "Day " + (dayIndex + 1) + " reward: " + rewards[dayIndex];
    }
}
