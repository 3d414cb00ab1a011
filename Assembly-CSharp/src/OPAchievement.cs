/// <summary>
/// One achievement per poker hand; the names are the achievement ids.
/// </summary>
public enum OPAchievement
{
    HighCard,
    Pair,
    TwoPairs,
    ThreeOfAKind,
    Straight,
    Flush,
    FullHouse,
    FourOfAKind,
    StraightFlush,
    RoyalFlush,
}
