/*
 * Drives the game's online duel through commands and screen text, while a Rival object plays the
 * other machine on the in-process Photon test server. The rival reads the messages the game sends,
 * runs its own Match from the shared seed, answers each play with one of its own and sends rematch
 * signals, so a whole match plays out on both sides. Until interleaves those reads with
 * half-second waits. The tests then check the screen, the rival's received messages, the room
 * state and the analytics events.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Msg = GameMessage;
using Signal = GameMessage.RematchMessage.Signal;

/// <summary>The online duel through PhotonMultiplayerProxy and the in-process Photon stand-in.</summary>
public class OnlineDuelTests : SceneTest
{
    /// <summary>
    /// In the screen dump, a line break inside a text shows as a backslash and n, while each entry
    /// ends with a real newline, so checks use both forms.
    /// </summary>
    const string Online = "click MainMenu(Clone)/Menu/OnlineDuel", Searching = "Searching for\\nOpponent... ";

    /// <summary>The other machine: answers as its PhotonMultiplayerProxy + MatchController would.</summary>
    sealed class Rival : MatchListener
    {
        public readonly PhotonPlayer Player;
        /// <summary>
        /// Every message received, in order: the game's first is FoundOpponentData and its second
        /// is ReadyUpData.
        /// </summary>
        public readonly List<Msg> Got = new List<Msg>();
        public CardDescriptor[] Mine, Theirs;
        /// <summary>
        /// A server rival builds its Match from its own seed when readying; otherwise it builds it
        /// from the game's seed when that arrives.
        /// </summary>
        readonly bool _server;
        /// <summary>
        /// The match starts once both flags are set, whichever side readies second.
        /// </summary>
        bool _ready, _theyReady;
        Match _match;
        /// <summary>
        /// The array last passed to OnDeal or OnSwap, used as it is.
        /// </summary>
        CardDescriptor[] _hand;

        public Rival(PhotonPlayer player, bool server) { Player = player; _server = server; }

        public void Send(Msg m) => PhotonTestServer.RaiseEvent(Player, 0, m.serialize());

        public void Ready()
        {
            _ready = true;
            if (_server) _match = new Match(this, 4242, true);
            // A non-server sends int.MaxValue, the same value the game sends when it is not the
            // server.
            Send(new Msg.ReadyUpData { Seed = _server ? 4242 : int.MaxValue });
            StartIfBoth();
        }

        // Start(true): that machine's match count is not the local player's saved one.
        void StartIfBoth() { if (_ready && _theyReady) _match.Start(true); }

        /// <summary>
        /// Handles each event queued for the rival once, then empties the queue.
        /// </summary>
        public void Read()
        {
            var sent = PhotonTestServer.EventsSentTo(Player);
            foreach (var e in sent.ToArray())
            {
                Msg m = Msg.deserialize((byte[])e.Content);
                Got.Add(m);
                if (m is Msg.ReadyUpData r)
                {
                    _theyReady = true;
                    if (!_server) _match = new Match(this, r.Seed, false);
                    StartIfBoth();
                }
                if (m is Msg.PlayData p)   // each of the game's plays is answered with one
                {
                    _match.OpponentPlay(p.cardId);
                    // Null entries are skipped, and after a swap this is already the new hand.
                    CardDescriptor card = _hand.First(c => c != null);
                    _match.LocalPlayerPlay(card);
                    Send(new Msg.PlayData { cardId = card.Id });
                }
            }
            sent.Clear();
        }

        /// <summary>
        /// Last throws if no rematch message has arrived.
        /// </summary>
        public Signal LastSignal => Got.OfType<Msg.RematchMessage>().Last().signal;
        public void OnDeal(CardDescriptor[] hand) => _hand = hand;
        public void OnSwap(CardDescriptor[] hand) => _hand = hand;
        /// <summary>
        /// Seen from the rival's side, Theirs is the game's final hand.
        /// </summary>
        public void OnMatchEnd(CardDescriptor[] mine, CardDescriptor[] theirs) { Mine = mine; Theirs = theirs; }
        public void OnLocalPlayerPlayedCard(CardDescriptor played, CardDescriptor replacement) { }
        public void OnOpponentPlayedCard() { }
    }

    /// <summary>Plays frames (the rival answering) until the screen shows text.</summary>
    static string Until(Rival rival, string text, float seconds = 120)
    {
        // The rival answers before each screen check. If the text never appears, the final
        // Assert.Contains fails and shows the last screen, so a passing test never returns null.
        for (float t = 0; t < seconds; t += 0.5f)
        {
            rival?.Read();
            if (Screen().Contains(text)) return Screen();
            Do("wait 0.5");
        }
        Assert.Contains(text, Screen());
        return null;
    }

    static void AssertAiDuel()
    {
        string screen = Until(null, "PreGame(Clone)/Rival/Name: ", 2);   // only the AI proxy gives a name
        // The AI opponent is already betting, the search text is gone and no Photon room remains.
        Assert.Contains("Rival is\\nBETTING", screen);
        Assert.DoesNotContain(Searching, screen);
        Assert.False(PhotonNetwork.inRoom);
    }

    static Events Analytics()
    {
        // A recorder replaces the empty provider list set up by the base class, keeping only event
        // ids.
        var events = new UnityEngine.GameObject("Events").AddComponent<Events>();
        events._active = true;
        Misara.Configure(new AnalyticsProvider[] { events });
        return events;
    }

    /// <summary>An online search that a rival joins: returns once the pre-game shows the rival betting.</summary>
    Rival RivalJoins()
    {
        Start(("MATCHES_PLAYED", 2));
        // After a second the game waits alone in its own room, and the rival then joins it as a
        // non-server.
        Do(Online, "wait 1");
        var rival = new Rival(PhotonTestServer.AddRemotePlayer(), false);
        Until(rival, "Rival is\\nBETTING");
        return rival;
    }

    /// <summary>A rival joins the room the game waits in, readies first, and a whole match plays to the results.</summary>
    Rival PlayToResults()
    {
        // Fixes UnityEngine.Random so the game's seed, and with it both hands, repeat between
        // runs.
        UnityEngine.Random.InitState(7);
        Rival rival = RivalJoins();
        // The game introduces itself with 0 wins, having none saved.
        Assert.Equal(0, Assert.IsType<Msg.FoundOpponentData>(rival.Got[0]).numWins);
        rival.Send(new Msg.FoundOpponentData { numWins = 7 });
        rival.Ready();
        Assert.Contains("Rival/Wins: 7 WINS", Until(rival, "Rival\\nREADY"));
        // Nine seconds later no bet has been placed, so the gold is still 20.
        Assert.Contains("HUD/Gold: 20 Gold", Do("wait 9", "screen"));
        Until(rival, "HUD/Gold: 19 Gold", 1.5f);   // the 10 s timer placed the bet and readied
        Assert.NotEqual(int.MaxValue, Assert.IsType<Msg.ReadyUpData>(rival.Got[1]).Seed);   // the master picks the seed
        AssertResultsAgree(rival);
        return rival;
    }

    static void AssertResultsAgree(Rival rival)
    {
        string screen = Until(rival, "Results/TapToContinue");
        // The rival's Theirs holds the game's final hand, so the screen must show that hand's rank
        // and its comparison with the rival's hand.
        var mine = new PokerHand(rival.Theirs);
        string result = new Dictionary<PokerHand.ComparisonResult, string> { [PokerHand.ComparisonResult.Win] = "You Win!",
            [PokerHand.ComparisonResult.Loss] = "You Lose!", [PokerHand.ComparisonResult.Draw] = "Draw" }[mine.CompareTo(new PokerHand(rival.Mine))];
        Assert.Contains("Results/Player/Hand: " + PokerHand.PokerHandNames[(uint)mine.Rank] + "\n", screen);
        Assert.Contains("Results/Player/Result: " + result, screen);
        // One play for each of the five turns.
        Assert.Equal(5, rival.Got.OfType<Msg.PlayData>().Count());
        Do("click Results/TapToContinue");
        // Continue leads to the winnings panel with its Rematch button.
        Until(null, "Results/Winnings/Rematch");
    }

    [Fact]
    public void NoRival_CountsDownThenClosesTheRoomAndStartsAnAiDuel()
    {
        Start(("MATCHES_PLAYED", 2));
        Do(Online, "wait 1");
        Assert.Contains(Searching + "12\\nSeconds Left", Screen());
        // Only the game is in the room it created.
        Assert.Equal(1, PhotonNetwork.room.playerCount);
        Assert.Contains(Searching + "4\\nSeconds Left", Do("wait 8", "screen"));
        Do("wait 1.5");
        AssertAiDuel();
    }

    [Theory]
    [InlineData("2"), InlineData("9.95")]   // the last frame of the wait for a rival
    public void ExitWhileSearching_CancelsTheSearchAndReturnsToTheMenu(string wait)
    {
        Start(("MATCHES_PLAYED", 2));
        Events events = Analytics();
        Do(Online, "wait " + wait, "click PreGame(Clone)/Betting/Exit", "wait 0.5");
        Assert.Contains("Matchmaking_Cancelled", events.Sent);
        Assert.DoesNotContain("unity_exception", events.Sent);
        Assert.False(PhotonNetwork.inRoom);
        // Waiting well past the end of the search shows that no AI duel starts later.
        Do("wait 12");
        Assert.Contains("MainMenu(Clone)/Menu/OnlineDuel\n", Screen());
        Assert.DoesNotContain("PreGame", Screen());
    }

    [Fact]
    public void ExitWhileJoiningTheRivalsRoom_CancelsTheSearch()
    {
        Start(("MATCHES_PLAYED", 2));
        // A rival room already exists, so the game joins it instead of creating one, and Exit is
        // clicked before the join completes.
        var rival = new Rival(PhotonTestServer.CreateRemoteRoom(), true);
        Do(Online, "click PreGame(Clone)/Betting/Exit", "wait 0.5");   // the join is on its way
        Assert.Contains("MainMenu(Clone)/Menu/OnlineDuel\n", Screen());
        Assert.False(PhotonNetwork.inRoom);
        // The rival receives nothing from the game.
        rival.Read();
        Assert.Empty(rival.Got);
    }

    [Fact]
    public void ProxyExitedWhileItsJoinIsPending_LeavesTheRoomItJoins()
    {
        Start(("MATCHES_PLAYED", 2));
        Events events = Analytics();
        PhotonTestServer.CreateRemoteRoom();
        // A standalone proxy, initialized with null, joins the existing rival room on its own.
        var proxy = new PhotonMultiplayerProxy();
        proxy.Initialize(null);
        Do("wait 0.03");   // in the lobby: the join is on its way
        proxy.OnExit();
        // OnExit came before the join completed, yet the proxy ends up outside the room with no
        // exception event.
        Do("wait 0.2");
        Assert.False(PhotonNetwork.inRoom);
        Assert.DoesNotContain("unity_exception", events.Sent);
    }

    [Fact]
    public void EventListener_OutlivesASceneLoad_AndLetsGoOfPhotonWhenDestroyed()
    {
        RivalJoins();
        // An empty scene registered under a name, so LoadLevel has something to load.
        UnityEngine.EngineHost.RegisterScene("Saloon", () => { });
        UnityEngine.Application.LoadLevel("Saloon");
        Do("wait 0.1");
        UnityEngine.GameObject listener = UnityEngine.GameObject.Find("PhotonEventListener");
        Assert.NotNull(listener);
        // Destroying the listener that outlived the scene load must clear
        // PhotonNetwork.OnEventCall.
        UnityEngine.Object.Destroy(listener);
        Do("wait 0.1");
        Assert.Null(PhotonNetwork.OnEventCall);
    }

    [Fact]
    public void ConnectionLostWhileSearching_StartsAnAiDuel()
    {
        Start(("MATCHES_PLAYED", 2));
        Do(Online, "wait 1");
        PhotonTestServer.DropConnection();
        Do("wait 0.5");
        AssertAiDuel();
    }

    [Fact]
    public void RivalInRoom_MatchPlaysToResults_AndItsRematchRequestAcceptedStartsTheRematch()
    {
        Rival rival = PlayToResults();
        // A request from the rival on the winnings panel opens the accept dialog.
        rival.Send(new Msg.RematchMessage { signal = Signal.Request });
        Until(rival, "RematchReceived(Clone)/Accept");
        Do("click RematchReceived(Clone)/Accept");
        Until(rival, "Rival is\\nBETTING");
        // Accepting sends Accept, and the game then introduces itself again as it does at the
        // start of a match.
        Assert.Equal(Signal.Accept, rival.LastSignal);
        Assert.IsType<Msg.FoundOpponentData>(rival.Got.Last());
    }

    [Theory]
    [InlineData("we decline"), InlineData("rival declines"), InlineData("rival cancels"), InlineData("rival leaves")]
    public void RematchEndings_AndRivalLeavingTheResults(string ending)
    {
        Rival rival = PlayToResults();
        if (ending == "rival leaves")
        {
            // With the rival gone, the winnings panel offers only Continue.
            PhotonTestServer.RemoveRemotePlayer(rival.Player);
            string screen = Do("wait 1", "screen");
            Assert.DoesNotContain("Rematch", screen);
            Assert.Contains("click  Results/Winnings/Continue", screen);
            return;
        }
        if (ending == "rival declines")
        {
            // Our own request opens the cancel dialog and reaches the rival as Request before the
            // rival declines.
            Do("click Results/Winnings/Rematch");
            Until(rival, "RematchSent(Clone)/Cancel");
            Assert.Equal(Signal.Request, rival.LastSignal);
            rival.Send(new Msg.RematchMessage { signal = Signal.Decline });
        }
        else
        {
            // Here the rival requests, and then either we decline or the rival cancels its
            // request.
            rival.Send(new Msg.RematchMessage { signal = Signal.Request });
            Until(rival, "RematchReceived(Clone)/Decline");
            if (ending == "we decline") Do("click RematchReceived(Clone)/Decline", "wait 0.5");
            else rival.Send(new Msg.RematchMessage { signal = Signal.Cancel });
        }
        // Every ending reaches the menu within 2 s, with both rematch dialogs closed and the room
        // left.
        string menu = Until(rival, "MainMenu(Clone)/Menu/OnlineDuel\n", 2);
        Assert.DoesNotContain("RematchSent", menu);
        Assert.DoesNotContain("RematchReceived", menu);
        rival.Read();
        // When we decline, the rival is told; when the rival ends it, the menu says which way.
        if (ending == "we decline") Assert.Equal(Signal.Decline, rival.LastSignal);
        else Assert.Contains("RematchFailed(Clone)/Text: Your rival " + (ending == "rival declines" ? "declined" : "cancelled"), menu);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Fact]
    public void RivalLeavesDuringTheMatch_BackToMenuWithStakeRefunded()
    {
        Rival rival = RivalJoins();
        // Go with the wheel untouched stakes 1 of the 20 gold, and a card in hand slot 5 shows the
        // deal has happened.
        Do("click PreGame(Clone)/Betting/Go");
        rival.Read();
        rival.Ready();
        Assert.Contains("HUD/Gold: 19 Gold", Until(rival, "3DPlayArea/HandA/Slot5/Card(Clone): "));
        UnityEngine.EngineHost.Focus(false);   // the player switches to another app and back
        UnityEngine.EngineHost.Focus(true);
        // The rival leaving mid-match returns the stake and takes the game back to the menu.
        PhotonTestServer.RemoveRemotePlayer(rival.Player);
        string screen = Do("wait 0.5", "screen");
        Assert.Contains("MainMenu(Clone)/Textbox/Text: OPPONENT DISCONNECTED", screen);
        Assert.Contains("HUD/Gold: 20 Gold", screen);
        Assert.False(PhotonNetwork.inRoom);
    }

    [Theory]
    [InlineData("connection lost"), InlineData("exit")]
    public void LeavingAMatchWithARival_TheNextOnlineDuelFindsTheRivalAgain(string way)
    {
        Rival rival = RivalJoins();
        // Either way, the game leaves the room the rival stays in.
        if (way == "exit") Do("click PreGame(Clone)/Betting/Exit", "wait 0.5");
        else
        {
            Do("click PreGame(Clone)/Betting/Go");
            rival.Read();
            rival.Ready();
            Until(rival, "3DPlayArea/HandA/Slot5/Card(Clone): ");
            PhotonTestServer.DropConnection();
            Assert.Contains("MainMenu(Clone)/Textbox/Text: CONNECTION LOST", Do("wait 0.5", "screen"));
        }
        Assert.False(PhotonNetwork.inRoom);
        Do(Online);
        Until(rival, "Rival is\\nBETTING", 2);   // the rival's room is still open and is joined again
    }

    [Fact]
    public void JoiningTheRivalsRoom_TheRivalIsServerAndPicksTheSeed()
    {
        UnityEngine.Random.InitState(3);
        Start(("MATCHES_PLAYED", 2));
        var rival = new Rival(PhotonTestServer.CreateRemoteRoom(), true);
        Do(Online);
        Until(rival, "Rival is\\nBETTING", 2);
        Do("click PreGame(Clone)/Betting/Go");
        rival.Read();
        // In the rival's room the game is not the server, so it sends int.MaxValue as its seed.
        Assert.Equal(int.MaxValue, Assert.IsType<Msg.ReadyUpData>(rival.Got[1]).Seed);
        rival.Ready();
        AssertResultsAgree(rival);
    }

    /// <summary>
    /// Records only the ids of sent events; every other analytics call does nothing.
    /// </summary>
    sealed class Events : AnalyticsProvider
    {
        public readonly List<string> Sent = new List<string>();
        protected override void SendEvent(AnalyticsEventType t, Dictionary<string, object> p = null) => Sent.Add(t.EventId);
        public override void StartOrResumeSession(string u, Dictionary<string, object> p = null) { }
        public override void EndSession(Dictionary<string, object> p = null) { }
        public override void Purchase(string i, string c, int n, int q, Dictionary<string, object> p = null) { }
        public override void BuyIn(float r, string c, int n, string s, Dictionary<string, object> p = null) { }
        public override void CurrencyGiven(int n, string c, Dictionary<string, object> p = null) { }
        public override void User(Dictionary<string, object> p = null) { }
        public override void LogTimedEventOverride(AnalyticsEventType t, float f) { }
        protected override void StartTimedEvent(AnalyticsEventType t, Dictionary<string, object> p = null) { }
        protected override void EndTimedEvent(AnalyticsEventType t, float f) { }
        protected override void SendTimedEvent(AnalyticsEventType t, long s) { }
        protected override void CancelTimedEvent(AnalyticsEventType t) { }
    }
}
