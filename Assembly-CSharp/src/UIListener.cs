/// <summary>
/// Hears the in-game UI: the player's plays and when the UI is done with the match.
/// </summary>
public interface UIListener
{
    bool CanPlay(CardDescriptor card);

    /// <summary>
    /// autoPick is true when the UI played the card because the turn ran out.
    /// </summary>
    void Play(CardDescriptor card, bool autoPick = false);

    void OnAutoplayFailed();

    void OnUIReadyToEndMatch(MatchResult result);
}
