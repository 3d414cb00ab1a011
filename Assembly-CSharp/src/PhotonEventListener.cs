/*
 * Lives across scene loads and relays Photon callbacks and custom events to whichever
 * PhotonMultiplayerProxy is attached, dropping them while none is. A proxy attaches with
 * OnProxyCreated and detaches with OnExit, and attaching another before that throws. Initialize
 * subscribes OnEvent, and OnDestroy unsubscribes it.
 */
using UnityEngine;

using Photon;

public class PhotonEventListener : Photon.PunBehaviour
{
	/// <summary>
	/// Outgoing messages use this code, and incoming events with any other code are only logged.
	/// </summary>
	private const byte MessageSendEventID = 0;

	PhotonMultiplayerProxy	_proxy = null;

	/// <summary>
	/// Initializes the preserved singleton with the proxy configured so it can start to receive events.
	/// </summary>
	public void Initialize()
	{
		PhotonNetwork.OnEventCall += OnEvent;
	}

	public void OnProxyCreated(PhotonMultiplayerProxy proxy)
	{
		if(_proxy != null)
			throw new System.Exception("Trying to initialize PhotonEventListener but it's still active");

		_proxy = proxy;
	}

	// Photon events
	public override void OnDisconnectedFromPhoton()
	{
		if(_proxy != null)
			_proxy.OnDisconnectedFromPhoton();
	}

	public override void OnJoinedLobby()
	{
		if(_proxy != null)
			_proxy.OnJoinedLobby();
	}

    public override void OnJoinedRoom()
    {
        // A room joined after the proxy exited is left again, as OnExit leaves one it is in.
        if(_proxy != null)
            _proxy.OnJoinedRoom();
        else
            PhotonNetwork.LeaveRoom();
    }

	public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		if(_proxy != null)
			_proxy.OnPhotonRandomJoinFailed();
	}

	public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		if(_proxy != null)
			_proxy.OnPlayerConnected(newPlayer);
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if(_proxy != null)
			_proxy.OnPlayerDisconnected(player);
	}

	public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		if(_proxy != null)
			_proxy.OnPhotonCreateRoomFailed();
	}

	public void SendMessage(GameMessage message)
	{
		// Raised reliably with default options, carrying the byte array from serialize.
		PhotonNetwork.RaiseEvent(MessageSendEventID, message.serialize(), true, RaiseEventOptions.Default);
	}

	private void OnEvent(byte eventcode, object content, int senderid)
	{
		if (eventcode == MessageSendEventID)
		{
			// The cast assumes every event with this code carries a byte array, as SendMessage
			// sends.
			byte[] bytes = (byte[])content;
			if(_proxy != null)
				_proxy.OnMessageReceived(bytes);
		}
		else
			Debug.LogWarning("Unknown custom event " + eventcode);
	}

    protected void OnDestroy()
    {
        Debug.LogWarning("PhotonEventListener being destroyed");
        // Removing the handler stops the static event from calling into a destroyed component.
        PhotonNetwork.OnEventCall -= OnEvent;
    }

	public void OnExit()
	{
		_proxy = null;
	}
}
