/// <summary>
/// A reward shown on the results screen: its value, its text and its kind.
/// </summary>
public struct MatchReward
{
    public int RewardValue;
    public string Name;
    public RewardType type;
}
