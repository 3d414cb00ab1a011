using System;

using Photon;
using UnityEngine;

/// <summary>
/// Network proxy for the networkCardGameEngine.
/// To support multiple matches we create an instance per match
/// but the PhotonEventListener that is created inside is added to DontDestroyOnLoad.
/// That listener gets the events sent through Photon and forwards them to the active proxy,
/// which forwards them to the engine.
/// </summary>

public class PhotonMultiplayerProxy : NetworkProxy
{
	/// <summary>
	/// Normal flow: WaitingInitialization, then WaitingForConnection or WaitingJoinRoomResponse,
	/// then WaitingForOpponent or InMatch, then Finished via OnExit.
	/// </summary>
	private enum State
	{
		WaitingInitialization,
		WaitingForConnection,
		WaitingJoinRoomResponse,
		InMatch,
		Finished,
		WaitingForOpponent,
	}

	public event Action onOpponentDisconnected;

	/// <summary>
	/// Static, so the listener is created once and reused by every later proxy.
	/// </summary>
	static PhotonEventListener _eventListener = null;

	NetworkProxyListener _controller;
	bool _cancelRequested = false;
	State _state;

	/// <summary>
	/// Caps rooms this client creates at two players.
	/// </summary>
	static readonly RoomOptions RoomOptions = new RoomOptions() { maxPlayers = 2 };

	private void CheckStateIs(State state)
	{
		if(_state != state)
			throw new System.Exception("Invalid state transition from " + _state + ", expected " + state);
	}

	/// <summary>
	/// On cancel, reports UserCancelledAction to the controller and returns false so the caller
	/// stops.
	/// </summary>
	private bool CheckCancelNotRequested()
	{
		if (_cancelRequested)
		{
			_controller.OnFailedToStartMatch(MatchStartFailureReason.UserCancelledAction);
			return false;
		}
		return true;
	}

	//============ NetworkProxy methods ==============
	public bool IsServer 
	{ get { return PhotonNetwork.isMasterClient; } }

	/// <summary>
	/// The default photon alias is the empty string and it's not editable
	/// </summary>
	public string PlayerAlias
	{ get { return PhotonNetwork.player.name; } }

	public MatchTypes MatchType()
	{
		return MatchTypes.Online;
	}

	public void Initialize(NetworkProxyListener controller)
	{
		// _state starts at WaitingInitialization because it is the first enum member, so each
		// instance can be initialized only once.
		CheckStateIs(State.WaitingInitialization);
		_controller = controller;

		// Instantiate the preserved singleton
		if (_eventListener == null)
		{
			GameObject eventListenerObj = new GameObject("PhotonEventListener");
			GameObject.DontDestroyOnLoad(eventListenerObj);

			//The PhotonView gets a photon view since it expects an object listener can no be static
			eventListenerObj.AddComponent<PhotonView>();

			_eventListener = eventListenerObj.AddComponent<PhotonEventListener>();
			_eventListener.Initialize();
		}

		//This adds the master to the listener so it can notify us
		_eventListener.OnProxyCreated(this);	
 
		// If already connected but outside the lobby, no reconnect is issued; OnJoinedLobby
		// continues the flow.
		if(PhotonNetwork.connected)
		{
			//Take advantage of the fact that we are connected to shorten the waiting
			if(PhotonNetwork.insideLobby)
			{
				_state = State.WaitingJoinRoomResponse;
				// Joins any random room whose player limit is 2.
				PhotonNetwork.JoinRandomRoom(null, 2);
			}
			else
				_state = State.WaitingForConnection;
		}else
		{
			_state = State.WaitingForConnection;
			// Photon matches only clients that use the same version string.
			PhotonNetwork.ConnectUsingSettings("1.0");
		}
	}

    public void SetNewListener(NetworkProxyListener newController)
    {
        Debug.Log("Setting new NetworkProxyListener");
        _controller = newController;
    }

	public void SendMessage(GameMessage message)
	{
		// Sending is allowed only in a match; any other state throws.
		CheckStateIs(State.InMatch);

		_eventListener.SendMessage(message);
	}

	public void OnMatchEnd()
	{
		//Nothing needed here
	}
	
	public void CancelMatchFind()
	{
		// The flag is set before the switch so that callbacks still pending (OnJoinedLobby,
		// OnPhotonRandomJoinFailed, OnJoinedRoom) see it and stop.
		_cancelRequested = true;

		switch(_state)
		{
			case State.InMatch:
				Debug.LogWarning("CancelMatchFind being called but already in a match");
				PhotonNetwork.LeaveRoom();
				break;
			case State.Finished:
				Debug.LogWarning("CancelMatchFind being called but already finished");
				break;
			case State.WaitingForConnection:
				_controller.OnFailedToStartMatch(MatchStartFailureReason.UserCancelledAction);
				break;
			case State.WaitingForOpponent:
				PhotonNetwork.LeaveRoom();
				break;
			// if we are here the cancel flag will be checked once the join or its failure returns
			case State.WaitingJoinRoomResponse:
				break;
			default:
				throw new System.Exception("CancelMatchFind being called at unknown state " + _state);
		}
	}

	public void OnExit()
	{
		// A second call does nothing. Detaching the listener lets the next proxy register without
		// the listener throwing.
		if(_state != State.Finished)
		{
			_state = State.Finished;

			_eventListener.OnExit();

			if(PhotonNetwork.inRoom)
				PhotonNetwork.LeaveRoom();
		}
	}

	//=========== Photon Event handlers ==============
	public void OnDisconnectedFromPhoton()
	{
		Debug.Log("OnDisconnectedFromPhoton");

		// Connection lost trying to find an opponent
		_controller.OnConnectionLost();
	}

	public void OnJoinedLobby()
	{
		// The cancel check runs first, so a cancelled search reports failure instead of joining a
		// room.
		if(CheckCancelNotRequested())
		{
			CheckStateIs(State.WaitingForConnection);

			// At this point we are waiting to join a room
			_state = State.WaitingJoinRoomResponse;

			PhotonNetwork.JoinRandomRoom(null, 2);
		}
	}

	public void OnPhotonRandomJoinFailed()
	{
		CheckStateIs(State.WaitingJoinRoomResponse);

		if (CheckCancelNotRequested())
		{
			// Room creation triggers OnJoinedRoom
			// Room creation is not a synchronous operation
			PhotonNetwork.CreateRoom(null, RoomOptions, null);

			// The controller hears that no opponent was found, but the proxy stays in
			// WaitingJoinRoomResponse until OnJoinedRoom arrives for the new room.
			_controller.OnFailedToFindOpponent();
		}
	}

	public void OnPhotonCreateRoomFailed()
	{
		CheckStateIs(State.WaitingJoinRoomResponse);

		_controller.OnFailedToStartMatch(MatchStartFailureReason.UnknownFailure);
	}

	public void OnJoinedRoom()
	{
		CheckStateIs(State.WaitingJoinRoomResponse);

		// A search cancelled while the join was pending stops here; OnExit then leaves the room.
		if (!CheckCancelNotRequested())
			return;

		// A count of 1 means this client created the room and must wait for a second player.
		if (PhotonNetwork.room.playerCount == 1)
		{
			_state = State.WaitingForOpponent;
		}
		else
		{
			_state = State.InMatch;
			// IsServer is true for the Photon master client.
			_controller.OnNetworkMatchReady(IsServer);
		}
	}

	public void OnPlayerConnected(PhotonPlayer newPlayer)
	{
		CheckStateIs(State.WaitingForOpponent);

		_state = State.InMatch;
		_controller.OnNetworkMatchReady(IsServer);
	}

	public void OnPlayerDisconnected(PhotonPlayer player)
	{
		Debug.Log("OnPlayerDisconnected");

		// Throws if a player disconnects outside a match. After OnExit the listener no longer
		// forwards this call.
		CheckStateIs(State.InMatch);

		// The controller is notified before the event subscribers.
		_controller.OnOpponentDisconnected();

		onOpponentDisconnected.SafeInvoke();
	}

	public void OnMessageReceived(byte[] bytes)
	{
		GameMessage message = GameMessage.deserialize(bytes);
		_controller.OnDataReceived(message);
	}
}
