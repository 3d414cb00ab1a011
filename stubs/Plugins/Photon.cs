// Stand-in for Photon PUN and its game server (not the real plug-in or server): the client connects at once
// and joins the lobby; rooms are held in this process; answers reach every active Photon.PunBehaviour (and
// PhotonNetwork.OnEventCall) on a later frame, as from a server, delivered by a hidden runner object.
// PhotonTestServer is for tests only: remote players, their events, a dropped connection, a reset.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Photon
{
    /// <summary>
    /// The callbacks PhotonNetwork delivers; override the ones needed.
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnDisconnectedFromPhoton() { }
    }
}

public class PhotonView : MonoBehaviour
{
}

public class PhotonPlayer
{
    public string name;
    internal readonly List<PhotonTestServer.SentEvent> received = new List<PhotonTestServer.SentEvent>();

    internal PhotonPlayer(int actorID, string name)
    {
        ID = actorID;
        this.name = name;
    }

    /// <summary>
    /// The actor number in the room (-1 before the first room).
    /// </summary>
    public int ID { get; internal set; }
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;
    internal int lastActorId;

    public string name { get; internal set; }
    public int maxPlayers { get; internal set; }

    public int playerCount
    {
        get { return players.Count; }
    }

    internal bool IsFull
    {
        get { return maxPlayers > 0 && players.Count >= maxPlayers; }
    }
}

public class RoomOptions
{
    public int maxPlayers;
}

public class TypedLobby
{
}

public class RaiseEventOptions
{
    public static readonly RaiseEventOptions Default = new RaiseEventOptions();
}

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>
    /// Events raised by the other players of the room.
    /// </summary>
    public static EventCallback OnEventCall;

    internal enum ClientState { Disconnected, Connecting, InLobby, Joining, InRoom, Leaving }

    internal static ClientState state = ClientState.Disconnected;
    internal static Room currentRoom;
    internal static PhotonPlayer local = new PhotonPlayer(-1, "");
    internal static readonly List<Room> rooms = new List<Room>();

    public static PhotonPlayer player
    {
        get { return local; }
    }

    public static Room room
    {
        get { return state == ClientState.InRoom ? currentRoom : null; }
    }

    public static bool connected
    {
        get { return state != ClientState.Disconnected && state != ClientState.Connecting; }
    }

    public static bool insideLobby
    {
        get { return state == ClientState.InLobby; }
    }

    public static bool inRoom
    {
        get { return state == ClientState.InRoom; }
    }

    public static bool isMasterClient
    {
        get { return state == ClientState.InRoom && currentRoom.master == local; }
    }

    /// <summary>
    /// Connects and joins the lobby (OnJoinedLobby on a later frame). Only while disconnected.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ClientState.Disconnected)
        {
            Debug.LogError("ConnectUsingSettings() failed: can only connect while disconnected.");
            return false;
        }
        state = ClientState.Connecting;
        PhotonRunner.Post(() => EnterLobby(ClientState.Connecting));
        return true;
    }

    /// <summary>
    /// Joins an open room with a free place (and that player limit, unless 0): OnJoinedRoom;
    /// with none, OnPhotonRandomJoinFailed. The custom properties are not matched.
    /// </summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (state != ClientState.InLobby)
        {
            Debug.LogError("JoinRandomRoom() failed: not in the lobby.");
            return false;
        }
        state = ClientState.Joining;
        PhotonRunner.Post(() =>
        {
            if (state != ClientState.Joining)
            {
                return;
            }
            Room found = rooms.Find(r => !r.IsFull && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers));
            if (found == null)
            {
                state = ClientState.InLobby;
                PhotonRunner.Notify(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
            }
            else
            {
                Enter(found);
            }
        });
        return true;
    }

    /// <summary>
    /// Creates a room (a null name gets a generated one) with this client as master: OnCreatedRoom,
    /// then OnJoinedRoom; a name in use gives OnPhotonCreateRoomFailed.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (state != ClientState.InLobby)
        {
            Debug.LogError("CreateRoom() failed: not in the lobby.");
            return false;
        }
        state = ClientState.Joining;
        PhotonRunner.Post(() =>
        {
            if (state != ClientState.Joining)
            {
                return;
            }
            if (roomName != null && rooms.Exists(r => r.name == roomName))
            {
                state = ClientState.InLobby;
                PhotonRunner.Notify(b => b.OnPhotonCreateRoomFailed(new object[] { (short)32766, "A game with the specified id already exist." }));
                return;
            }
            Room created = new Room();
            created.name = roomName ?? Guid.NewGuid().ToString();
            created.maxPlayers = roomOptions != null ? roomOptions.maxPlayers : 0;
            rooms.Add(created);
            Enter(created, true);
        });
        return true;
    }

    /// <summary>
    /// Leaves the room and goes back to the lobby: OnLeftRoom, then OnJoinedLobby a frame later.
    /// </summary>
    public static bool LeaveRoom()
    {
        if (state != ClientState.InRoom)
        {
            Debug.LogError("LeaveRoom() failed: not in a room.");
            return false;
        }
        state = ClientState.Leaving;
        PhotonRunner.Post(() =>
        {
            if (state != ClientState.Leaving)
            {
                return;
            }
            PhotonTestServer.RemoveFromRoom(local, currentRoom);
            currentRoom = null;
            PhotonRunner.Notify(b => b.OnLeftRoom());
            PhotonRunner.Post(() => EnterLobby(ClientState.Leaving));
        });
        return true;
    }

    /// <summary>
    /// Sends the event to the other players in the room (for remote test players: kept for the test to read).
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (state != ClientState.InRoom)
        {
            Debug.LogError("RaiseEvent() failed: not in a room.");
            return false;
        }
        foreach (PhotonPlayer other in currentRoom.players)
        {
            if (other != local)
            {
                other.received.Add(new PhotonTestServer.SentEvent(eventContent));
            }
        }
        return true;
    }

    private static void EnterLobby(ClientState from)
    {
        if (state == from)
        {
            state = ClientState.InLobby;
            PhotonRunner.Notify(b => b.OnJoinedLobby());
        }
    }

    private static void Enter(Room target, bool created = false)
    {
        target.players.Add(local);
        local.ID = ++target.lastActorId;
        if (target.master == null)
        {
            target.master = local;
        }
        currentRoom = target;
        state = ClientState.InRoom;
        if (created)
        {
            PhotonRunner.Notify(b => b.OnCreatedRoom());
        }
        PhotonRunner.Notify(b => b.OnJoinedRoom());
    }
}

/// <summary>
/// Test-only calls on the in-process server: remote players in rooms, their events, a dropped connection.
/// Whatever reaches the local client arrives on a later frame.
/// </summary>
public static class PhotonTestServer
{
    public class SentEvent
    {
        public readonly object Content;

        internal SentEvent(object content)
        {
            Content = content;
        }
    }

    /// <summary>
    /// A remote player joins the local client's room (the master stays as it is): OnPhotonPlayerConnected.
    /// </summary>
    public static PhotonPlayer AddRemotePlayer(string name = "Remote")
    {
        Room target = PhotonNetwork.currentRoom;
        if (target == null || PhotonNetwork.state != PhotonNetwork.ClientState.InRoom)
        {
            throw new InvalidOperationException("The local client is not in a room.");
        }
        if (target.IsFull)
        {
            throw new InvalidOperationException("The room is full.");
        }
        PhotonPlayer remote = Join(target, name);
        PhotonRunner.Post(() =>
        {
            if (PhotonNetwork.currentRoom == target && target.players.Contains(remote))
            {
                PhotonRunner.Notify(b => b.OnPhotonPlayerConnected(remote));
            }
        });
        return remote;
    }

    /// <summary>
    /// A room that a remote player created and is waiting in, as its master; JoinRandomRoom finds it.
    /// </summary>
    public static PhotonPlayer CreateRemoteRoom(string name = "Remote", int maxPlayers = 2)
    {
        Room created = new Room();
        created.name = Guid.NewGuid().ToString();
        created.maxPlayers = maxPlayers;
        PhotonNetwork.rooms.Add(created);
        return Join(created, name);
    }

    /// <summary>
    /// The remote player raises an event to its room: OnEventCall(eventCode, content, sender.ID) on the
    /// local client if it is in that room.
    /// </summary>
    public static void RaiseEvent(PhotonPlayer sender, byte eventCode, object content)
    {
        Room target = PhotonNetwork.rooms.Find(r => r.players.Contains(sender));
        if (target == null || !target.players.Contains(PhotonNetwork.local))
        {
            return;
        }
        int senderId = sender.ID;
        PhotonRunner.Post(() =>
        {
            if (PhotonNetwork.currentRoom != target || PhotonNetwork.OnEventCall == null)
            {
                return;
            }
            foreach (PhotonNetwork.EventCallback callback in PhotonNetwork.OnEventCall.GetInvocationList())
            {
                // A handler left behind by a destroyed object (after the host's reset) is skipped.
                Object owner = callback.Target as Object;
                if (ReferenceEquals(owner, null) || owner != null)
                {
                    PhotonRunner.Guard(() => callback(eventCode, content, senderId));
                }
            }
        });
    }

    /// <summary>
    /// The events the local client sent to this player, oldest first (the test may clear the list).
    /// </summary>
    public static List<SentEvent> EventsSentTo(PhotonPlayer player)
    {
        return player.received;
    }

    /// <summary>
    /// The remote player leaves its room (a local client there becomes master): OnPhotonPlayerDisconnected.
    /// </summary>
    public static void RemoveRemotePlayer(PhotonPlayer player)
    {
        Room target = PhotonNetwork.rooms.Find(r => r.players.Contains(player));
        if (target == null)
        {
            return;
        }
        RemoveFromRoom(player, target);
        PhotonRunner.Post(() =>
        {
            if (PhotonNetwork.currentRoom == target)
            {
                PhotonRunner.Notify(b => b.OnPhotonPlayerDisconnected(player));
            }
        });
    }

    /// <summary>
    /// The connection drops at once (out of any room, answers still pending are lost): OnDisconnectedFromPhoton.
    /// </summary>
    public static void DropConnection()
    {
        if (PhotonNetwork.state == PhotonNetwork.ClientState.Disconnected)
        {
            return;
        }
        PhotonRunner.Clear();
        RemoveFromRoom(PhotonNetwork.local, PhotonNetwork.currentRoom);
        PhotonNetwork.currentRoom = null;
        PhotonNetwork.state = PhotonNetwork.ClientState.Disconnected;
        PhotonRunner.Post(() => PhotonRunner.Notify(b => b.OnDisconnectedFromPhoton()));
    }

    /// <summary>
    /// Back to the start: disconnected, no rooms, nothing pending, no OnEventCall subscribers.
    /// </summary>
    public static void Reset()
    {
        PhotonRunner.Clear();
        PhotonNetwork.rooms.Clear();
        PhotonNetwork.currentRoom = null;
        PhotonNetwork.state = PhotonNetwork.ClientState.Disconnected;
        PhotonNetwork.local = new PhotonPlayer(-1, "");
        PhotonNetwork.OnEventCall = null;
    }

    private static PhotonPlayer Join(Room target, string name)
    {
        PhotonPlayer remote = new PhotonPlayer(++target.lastActorId, name);
        target.players.Add(remote);
        if (target.master == null)
        {
            target.master = remote;
        }
        return remote;
    }

    /// <summary>
    /// Takes the player out; an empty room closes; the master passes to the lowest actor number left.
    /// </summary>
    internal static void RemoveFromRoom(PhotonPlayer player, Room target)
    {
        if (target == null || !target.players.Remove(player))
        {
            return;
        }
        if (target.players.Count == 0)
        {
            PhotonNetwork.rooms.Remove(target);
        }
        else if (target.master == player)
        {
            target.master = target.players[0];
            foreach (PhotonPlayer p in target.players)
            {
                if (p.ID < target.master.ID)
                {
                    target.master = p;
                }
            }
        }
    }
}

/// <summary>
/// The hidden object that delivers the server's answers: what was posted before a frame runs in that
/// frame's Update; what those answers post waits for the next frame. Made again if it was destroyed.
/// </summary>
internal sealed class PhotonRunner : MonoBehaviour
{
    private static PhotonRunner _instance;
    private static readonly List<Action> _pending = new List<Action>();

    internal static void Post(Action action)
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("[Photon]");
            Object.DontDestroyOnLoad(go);
            _instance = go.AddComponent<PhotonRunner>();
        }
        _pending.Add(action);
    }

    internal static void Clear()
    {
        _pending.Clear();
    }

    /// <summary>
    /// Calls every active PunBehaviour; an exception in one is logged and the others still get it.
    /// </summary>
    internal static void Notify(Action<Photon.PunBehaviour> callback)
    {
        foreach (Object found in Object.FindObjectsOfType(typeof(Photon.PunBehaviour)))
        {
            Photon.PunBehaviour behaviour = found as Photon.PunBehaviour;
            if (behaviour != null)
            {
                Guard(() => callback(behaviour));
            }
        }
    }

    internal static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private void Update()
    {
        Action[] due = _pending.ToArray();
        _pending.Clear();
        foreach (Action action in due)
        {
            Guard(action);
        }
    }
}
