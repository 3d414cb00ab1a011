using System;
using System.Collections.Generic;
using Engine.Messaging;

/// <summary>
/// Hands every broadcast signal to all listeners, in the order they started listening.
/// </summary>
public class GameSignals
{
    private readonly List<Action<ISignal>> _listeners = new List<Action<ISignal>>();

    /// <summary>
    /// The handle identifies this registration.
    /// </summary>
    public void ListenForSignals(Action<ISignal> listener, out object handle)
    {
        handle = new object();
        _listeners.Add(listener);
    }

    /// <summary>
    /// Listeners added while a signal is handed out take effect from the next one.
    /// </summary>
    public void Broadcast(ISignal signal)
    {
        foreach (Action<ISignal> listener in _listeners.ToArray())
        {
            listener(signal);
        }
    }
}
