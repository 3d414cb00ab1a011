/*
 * Open activates the panel and stores a cancel callback. Cancel runs the callback and keeps it,
 * and Close destroys the root object.
 */
using System;
using UnityEngine;

public class RematchRequestSentUI : MonoBehaviour
{
    private Action _onCancel;

    public void Open(Action onCancel)
    {
        gameObject.SetActive(true);
        _onCancel = onCancel;
    }

    public void Close()
    {
        Destroy(transform.root.gameObject);
    }

    public void Cancel()
    {
        _onCancel.SafeInvoke();
    }
}
