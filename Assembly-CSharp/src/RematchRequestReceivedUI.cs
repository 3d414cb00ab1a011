/*
 * Stores accept and decline callbacks from Open, and each button runs its callback through
 * SafeInvoke and then clears it. Close destroys the root object.
 */
using System;
using UnityEngine;

public class RematchRequestReceivedUI : MonoBehaviour
{
    private Action _onAccept;
    private Action _onDecline;

    public void Open(Action onAccept, Action onDecline)
    {
        _onAccept = onAccept;
        _onDecline = onDecline;
    }

    public void Close()
    {
        Destroy(transform.root.gameObject);
    }

    public void OnDecline()
    {
        _onDecline.SafeInvoke();
        _onDecline = null;
    }

    public void OnAccept()
    {
        _onAccept.SafeInvoke();
        _onAccept = null;
    }
}
