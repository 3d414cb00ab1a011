public enum RewardType
{
    TierUpgrade,
}
