using System.Collections.Generic;

/// <summary>
/// The outcome of a match for the local player, with both hoppers and what was won.
/// </summary>
public class MatchResult
{
    public PokerHand.ComparisonResult Result;
    public CardDescriptor[] PlayerHopper;
    public CardDescriptor[] OpponentHopper;
    public List<MatchReward> Rewards;
    /// <summary>
    /// The gold won, lost or returned by the bet; null when nothing was bet.
    /// </summary>
    public MatchReward? BetReward;
    public bool IsTutorial;
}
