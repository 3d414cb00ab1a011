/*
 * Base for steps attempted with a completion callback, reporting progress through HasCompleted.
 */
using System;
using Engine;
using Engine.Events;

public abstract class UIAction
{
    public bool HasCompleted { get; protected set; }

    public abstract bool Attempt(Action<UIAction> onCompleteAction);

    protected UIAction()
    {
    }

    protected UIAction(Action action)
    {
    }
}
