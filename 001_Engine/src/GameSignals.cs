using System;
using System.Collections.Generic;
using Engine.Messaging;

/// <summary>
/// Hands every broadcast signal to all listeners, in the order they started listening.
/// </summary>
public class GameSignals
{
    private readonly List<KeyValuePair<object, Action<ISignal>>> _listeners = new List<KeyValuePair<object, Action<ISignal>>>();

    /// <summary>
    /// The handle identifies this registration for <see cref="StopListening"/>.
    /// </summary>
    public void ListenForSignals(Action<ISignal> listener, out object handle)
    {
        handle = new object();
        _listeners.Add(new KeyValuePair<object, Action<ISignal>>(handle, listener));
    }

    public void StopListening(object handle)
    {
        _listeners.RemoveAll(entry => entry.Key == handle);
    }

    /// <summary>
    /// Listeners added or removed while a signal is handed out take effect from the next one.
    /// </summary>
    public void Broadcast(ISignal signal)
    {
        foreach (var entry in _listeners.ToArray())
        {
            entry.Value(signal);
        }
    }
}
