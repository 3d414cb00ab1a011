/// <summary>
/// Where the in-game UI's animations are; the first value is the state before the intro.
/// </summary>
public enum AnimationState
{
    WaitingForIntroStart,
    WaitingForFirstDealDone,
    WaitingForPlays,
    WaitingForSwapStartOrMatchEnd,
    WaitingForSwapDone,
    Finished,
}
