/// <summary>
/// The kind of a MatchReward on the results screen; TierUpgrade is the only value.
/// </summary>
public enum RewardType
{
    TierUpgrade,
}
