/// <summary>
/// Hears from a NetworkProxy: the match being ready, the opponent's messages and failures.
/// </summary>
public interface NetworkProxyListener
{
    void OnNetworkMatchReady(bool isServer);

    void OnDataReceived(GameMessage message);

    void OnFailedToStartMatch(MatchStartFailureReason reason);

    void OnFailedToFindOpponent();

    void OnConnectionLost();

    void OnOpponentDisconnected();
}
