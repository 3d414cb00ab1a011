/// <summary>
/// Hears how a match (or the tutorial) ends or fails, to move to the next screen.
/// </summary>
public interface MatchControllerListener
{
    void OnLocalPlayerLeftMatch();

    void OnFailedToStartMatch(MatchStartFailureReason reason);

    void OnFailedToFindOpponent();

    void OnAutoplayFailed();

    void StopPlayerFindTimeoutCoroutine();

    void AutoConnectToAI();

    void OnConnectionLost();

    void OnOpponentDisconnected();

    void ShowResults(MatchResult result);

    void ShowResultsOfTutorial(MatchResult result);
}
