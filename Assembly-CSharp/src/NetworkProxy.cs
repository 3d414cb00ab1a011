/// <summary>
/// The link to the opponent, online or the computer. One proxy serves a match and its rematches.
/// </summary>
public interface NetworkProxy
{
    string PlayerAlias { get; }

    /// <summary>
    /// The server picks the match seed and draws first.
    /// </summary>
    bool IsServer { get; }

    MatchTypes MatchType();

    /// <summary>
    /// Starts finding an opponent; the listener hears when the match is ready or why it is not.
    /// </summary>
    void Initialize(NetworkProxyListener listener);

    /// <summary>
    /// Hands the proxy to the controller of a rematch.
    /// </summary>
    void SetNewListener(NetworkProxyListener listener);

    void SendMessage(GameMessage message);

    void OnMatchEnd();

    void CancelMatchFind();

    void OnExit();
}
