/*
 * Checks that each kind of GameMessage serializes to bytes and reads back as the same subclass
 * with its fields, and that deserialize throws on bytes it cannot read.
 */
using System;
using Xunit;

public class GameMessageTests
{
    /// <summary>
    /// Fails unless both the type tag and the concrete class survive, then returns the typed copy
    /// so callers can check its fields.
    /// </summary>
    static T RoundTrip<T>(T message) where T : GameMessage
    {
        GameMessage back = GameMessage.deserialize(message.serialize());
        Assert.Equal(message.Type, back.Type);
        return Assert.IsType<T>(back);
    }

    [Fact]
    public void EachMessageTypeSurvivesARoundTrip()
    {
        Assert.Equal(37, RoundTrip(new GameMessage.PlayData { cardId = 37 }).cardId);
        Assert.Equal(-123456, RoundTrip(new GameMessage.ReadyUpData { Seed = -123456 }).Seed);
        var found = RoundTrip(new GameMessage.FoundOpponentData { opponentName = "Bob", numWins = 42 });
        Assert.Equal((42, null), (found.numWins, found.opponentName));   // the name is not sent
        Assert.Equal(GameMessage.RematchMessage.Signal.Decline,
            RoundTrip(new GameMessage.RematchMessage { signal = GameMessage.RematchMessage.Signal.Decline }).signal);
        Assert.ThrowsAny<Exception>(() => GameMessage.deserialize(BitConverter.GetBytes(99)));
    }
}
