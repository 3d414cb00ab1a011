using System;
using UnityEngine;
using Signal = GameMessage.RematchMessage.Signal;

/// <summary>
/// Agrees a rematch with the opponent over the match's proxy. A Request crossing ours, or an Accept
/// of ours, starts the rematch; a Request with none of ours asks the player; a Decline of ours or a
/// Cancel of theirs tells the player and ends it unsuccessfully, as does the player declining or
/// cancelling. The dialogs are prefabs in Resources, loaded by their script's name, with that script
/// on the prefab's root.
/// </summary>
public class RematchRequestController
{
    private readonly NetworkProxy _proxy;
    private readonly Action _startRematch;
    private readonly Action _onUnsuccessful;

    private bool _requestSent;
    private bool _requestReceived;
    private bool _finished;
    private RematchRequestSentUI _sentUI;
    private RematchRequestReceivedUI _receivedUI;

    public RematchRequestController(NetworkProxy proxy, Action startRematch, Action onUnsuccessful)
    {
        _proxy = proxy;
        _startRematch = startRematch;
        _onUnsuccessful = onUnsuccessful;
    }

    /// <summary>
    /// Asks the opponent for a rematch; if the opponent has already asked, this accepts.
    /// </summary>
    public void SendRequest()
    {
        if (_finished || _requestSent)
        {
            return;
        }
        if (_requestReceived)
        {
            Accept();
            return;
        }

        _requestSent = true;
        // Opened before sending: the computer opponent answers within SendMessage.
        _sentUI = OpenDialog<RematchRequestSentUI>();
        _sentUI.Open(() => GiveUp(Signal.Cancel));
        Send(Signal.Request);
    }

    public void OnDataReceived(Signal signal)
    {
        if (_finished)
        {
            return;
        }

        switch (signal)
        {
            case Signal.Request:
                if (_requestSent)
                {
                    StartRematch();
                }
                else if (!_requestReceived)
                {
                    _requestReceived = true;
                    _receivedUI = OpenDialog<RematchRequestReceivedUI>();
                    _receivedUI.Open(Accept, () => GiveUp(Signal.Decline));
                }
                break;
            case Signal.Accept:
                if (_requestSent)
                {
                    StartRematch();
                }
                break;
            case Signal.Decline:
                if (_requestSent)
                {
                    Fail("Your rival declined the rematch");
                }
                break;
            case Signal.Cancel:
                if (_requestReceived)
                {
                    Fail("Your rival cancelled the rematch");
                }
                break;
        }
    }

    private void Accept()
    {
        if (_finished)
        {
            return;
        }
        Send(Signal.Accept);
        StartRematch();
    }

    /// <summary>
    /// The player declines the opponent's request or cancels ours.
    /// </summary>
    private void GiveUp(Signal signal)
    {
        if (_finished)
        {
            return;
        }
        Send(signal);
        Finish();
        _onUnsuccessful.SafeInvoke();
    }

    private void StartRematch()
    {
        Finish();
        _startRematch.SafeInvoke();
    }

    private void Fail(string message)
    {
        Finish();
        OpenDialog<RematchRequestFailedUI>().Initialize(message);
        _onUnsuccessful.SafeInvoke();
    }

    /// <summary>
    /// Ends the exchange and closes the dialogs still open.
    /// </summary>
    private void Finish()
    {
        _finished = true;
        if (_sentUI)
        {
            _sentUI.Close();
        }
        if (_receivedUI)
        {
            _receivedUI.Close();
        }
    }

    private void Send(Signal signal)
    {
        _proxy.SendMessage(new GameMessage.RematchMessage { signal = signal });
    }

    private static T OpenDialog<T>() where T : Component
    {
        GameObject dialog = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name));
        return dialog.GetComponent<T>();
    }
}
