/*
 * Stands in for a networked opponent in offline play, so the match controller sees the same
 * message flow it would get from a real peer. Initialize stores the listener, creates an AIPlayer
 * that reports its moves back through SendAIPlay, and signals at once that the match is ready.
 * Outgoing messages passed to SendMessage are either forwarded to the AI or answered with made-up
 * replies. The FoundOpponent and ReadyUp replies are sent from coroutines after a short delay. The
 * opponent's display alias is built lazily and rebuilt on OnExit, so each new match can show a new
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AiMultiplayerProxy : NetworkProxy
{
    NetworkProxyListener _controller;

    AIPlayer _ai;



    /// <summary>
    /// Built on first read from one adjective and one name joined by a space, then cached until
    /// OnExit replaces it.
    /// </summary>
    public string PlayerAlias
    {
        get
        {
            if (_playerAlias == null)
            {
                _playerAlias = WesternAdjectives.PickRandom() + " " + WesternNames.PickRandom();
            }
            return _playerAlias;
        }
    }

    public MatchTypes MatchType()
    {
        return MatchTypes.Offline;
    }

    public bool IsServer
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The AIPlayer is created here, so SendMessage and the coroutines depend on Initialize having
    /// been called first.
    /// </summary>
    public void Initialize(NetworkProxyListener controller)
    {
        _controller = controller;
        _ai = new AIPlayer(this);
        _controller.OnNetworkMatchReady(true);

        var data = new Dictionary<string, object>();
        data.Add("matchmaking_complete", "AI");

        Misara.SendEvent("Matchmaking_AI_End", data);
    }

    /// <summary>
    /// Pending coroutines read the _controller field when they resume, so replies already scheduled
    /// go to the new listener.
    /// </summary>
    public void SetNewListener(NetworkProxyListener controller)
    {
        _controller = controller;
    }

    /// <summary>
    /// The controller is sent int.MaxValue as the seed, while the AI is started with the seed from
    /// the ReadyUp message that was passed in.
    /// </summary>
    IEnumerator ReadyUp(int seed)
    {
        yield return new WaitForSeconds(Random.Range(.2f, .5f));

        _controller.OnDataReceived(new GameMessage.ReadyUpData() { Seed = int.MaxValue });
        _ai.StartMatch(seed);
    }

    IEnumerator PseudoOpponentData()
    {
        yield return new WaitForSeconds(Random.Range(.2f, .5f));

        // Unity's integer Random.Range excludes its upper bound, so the reported win count is
        // between 1 and 99.
        _controller.OnDataReceived(new GameMessage.FoundOpponentData() { opponentName = PlayerAlias, numWins = Random.Range(1, 100) });
    }

    /// <summary>
    /// Each case casts msg to the subclass matching its Type, so a message whose Type and class
    /// disagree makes the cast yield null. Message types without a case are ignored.
    /// </summary>
    public void SendMessage(GameMessage msg)
    {
        switch (msg.Type)
        {
            case GameMessage.MessageType.FoundOpponent:
                Job.make(PseudoOpponentData());
                break;
            case GameMessage.MessageType.Play:
                var data = msg as GameMessage.PlayData;
                _ai.OpponentPlay(data.cardId);
                break;
            case GameMessage.MessageType.ReadyUp:
                var d = msg as GameMessage.ReadyUpData;
                Job.make(ReadyUp(d.Seed));
                break;
            case GameMessage.MessageType.RematchMessage:
                var rematchData = msg as GameMessage.RematchMessage;
                if (rematchData.signal == GameMessage.RematchMessage.Signal.Request)
                    _controller.OnDataReceived(new GameMessage.RematchMessage());
                break;
        }
    }

    public void OnMatchEnd()
    {
    }

    /// <summary>
    /// Offline matches have no matchmaking to cancel, so any call throws.
    /// </summary>
    public void CancelMatchFind()
    {
        throw new System.Exception("Invalid method call");
    }

    /// <summary>
    /// Assigning a fresh alias means the next match's FoundOpponent reply shows a different
    /// opponent name from this one.
    /// </summary>
    public void OnExit()
    {
        _playerAlias = WesternAdjectives.PickRandom() + " " + WesternNames.PickRandom();
    }

    /// <summary>
    /// This is used by the AIPlayer class to invoke the OnDataReceived event with a Play message
    /// </summary>
    public void SendAIPlay(int id)
    {
        _controller.OnDataReceived(new GameMessage.PlayData() { cardId = id });
    }

    /// <summary>
    /// Instance field initializers run before any constructor body, so both lists are populated
    /// before PlayerAlias can read them.
    /// </summary>
    string[] WesternAdjectives = new string[]
    {
        "Ace-High", "Advantage", "Afeared", "A Hog-Killin' Time", "Airin' the Lungs", "Airish", "Ambush", "Arkansas Toothpick", "Ash-Hopper", "Axle Grease",
        "Bad Hoss", "Bad Medicine", "Bamboozle", "Bangtail", "Bandero", "Band Wagon", "Barefoot", "Barking Irons", "Beads", "Beetle-crusher", "Beeves", "B’hoy",
        "Bellyache", "Bible", "Big Guns", "Black Snake", "Blatherskite", "Blusteration", "Bowie-Knife", "Bushwhacker",
        "Calamity", "Catgut", "Chucklehead", "Clodhopper", "Coffin Varnish", "Cowhide", "Cracked", "Creepmouse", "Cutter", "Dander",
        "Deadshot", "Dog House", "Big Jim", "Black Jack", "Deadwood", "Doc", "Kid", "Stagecoach", "Texas", "Eatin Irons", "Exodus",
        "Fiddle", "Five Beans", "Flannel Mouth", "Flusteration", "Fuddled",
        "General", "Greenhorn", "Grub", "Guttersnipe", "Hand Runnin'", "Hellabaloo", "Hornswoggle", "Horse Wrangler",
        "Iron", "Leggins", "Loaded", "Longrider", "Mudpipe",
        "One-horse", "Peacemaker", "Persnickity", "Persuader", "Railhead", "Rantankerou", "Rattler", "Reckoning", "Reloading", "Roostered",
        "Shootin'", "Stancheous", "Steamer", "Talkin'", "Tangle-foot", "Tarnation", "Tenderfoot", "Thumper", "Thundering", "Tombstone", "Snake-Oil",
        "Varmint",
        "Wild West",
        "Yellow Belly", "Yammerin'"
    };

    string[] WesternNames = new string[]
    {
        "Aaron", "Abraham", "Ace", "Alonzo", "Ambrose", "Amos", "August",
        "Benjamin", "Bennet", "Bill", "Billy", "Butch",
        "Calvin", "Carson", "Cassidy", "Clarence", "Clinton", "Cole", "Colt", "Cooper",
        "David",
        "Elijah", "Ethan", "Ezrah",
        "Gabe", "Garrett", "Gideon", "Gus",
        "Hank", "Harrison", "Harvey", "Houston",
        "Isaac",
        "Jack", "James", "Jasper", "Jeb", "Jed", "Jeremiah", "Jesse", "Jim",
        "Kit",
        "Lee", "Levi", "Luke",
        "Maxwell", "Michah",
        "Obediah", "Owen",
        "Roderick",
        "Sam", "Seth",
        "Theodore", "Travis",
        "Ulysses",
        "Will", "Wyatt",
        "Zachariah", "Zeke"
    };

    string _playerAlias;
    public event System.Action onOpponentDisconnected;
}
