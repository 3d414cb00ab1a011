/// <summary>
/// Game-wide access points: the signal hub and the users playing.
/// </summary>
public static class Game
{
    public static readonly GameSignals Signals = new GameSignals();

    public static readonly GameUser[] User = { new GameUser() };
}
