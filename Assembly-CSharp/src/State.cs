/*
 * Base state for the state machine. Init, Enter, Execute and Exit each wrap an overridable hook,
 * and Enter and Exit also toggle IsRunning. The constructor hands OnSignal to
 * Game.Signals.ListenForSignals, and the machine's SendSignal calls it too. OnSignal dispatches on
 * the signal's exact runtime type to handlers added through AddSignalHandler. It logs any handler
 * exception and carries on with the remaining handlers.
 */
using Engine.Messaging;
using Engine.Systems.FSM;
using System;
using System.Collections.Generic;
using UnityEngine;

public class State<T> : IState<T>
{
	bool		_isRunning;

	public State()
	{
		Game.Signals.ListenForSignals(OnSignal, out SignalListenDeletionHandler);
	}

	public bool IsRunning
	{
		get;
		private set;
	}
	
	public void Init()
	{
		OnInit();
	}

	public void Enter()
	{
		// Set before the hook runs, so OnEnter already sees IsRunning as true; Exit clears it
		// before OnExit in the same way.
		IsRunning = true;
		OnEnter();
	}
	
	public void Execute()
	{
		OnExecute();
	}
	
	public void Exit()
	{
		IsRunning = false;
		OnExit();
	}
	
	// Overridable OnInit()
	protected virtual void OnInit() 
	{}

	// Overridable Enter()
	protected virtual void OnEnter()
	{}

	// Overridable Execute()
	protected virtual void OnExecute()
	{}

	// Overridable Exit()
	protected virtual void OnExit()
	{}

	public IStateMachine<T> StateMachine { get; set; }

	public void GotoState(T state, bool force=false)
	{
		// Does nothing until AddState has attached this state to a machine.
		if(StateMachine != null)
			StateMachine.Goto(state, force);
	}

	public bool AttemptTransition(string transitionName)
	{
		if(StateMachine != null)
			return StateMachine.AttemptTransition(transitionName);
		
		return false;
	}

	/// <summary>
	/// Several handlers for one type combine into a single multicast delegate. Lookup uses the
	/// exact runtime type, so a handler for a base signal type does not fire for a derived signal.
	/// </summary>
	protected void AddSignalHandler<TSignal>(Action<ISignal> handler) where TSignal : ISignal
	{
		if(m_signalHandlers.ContainsKey(typeof(TSignal)))
			m_signalHandlers[typeof(TSignal)] += handler;
		else
			m_signalHandlers.Add(typeof(TSignal), handler);
	}

	public virtual void OnSignal(ISignal signal)
	{
		Action<ISignal> handler;
		if(m_signalHandlers.TryGetValue(signal.GetType(), out handler))
		{
			if(handler != null)
			{
				// Each handler is invoked on its own, so one that throws does not stop the later
				// ones.
				var invocationList = handler.GetInvocationList();
				for(int i = 0; i < invocationList.Length; ++i)
				{
					try
					{
						// DynamicInvoke wraps a handler's exception in TargetInvocationException,
						// so that wrapper is what gets logged.
						invocationList[i].DynamicInvoke(signal);
					}
					catch(Exception ex)
					{
						Debug.LogException(ex);
					}
				}
			}
		}
	}

	Dictionary<Type, Action<ISignal>>	m_signalHandlers = new Dictionary<Type, Action<ISignal>>();

	object	SignalListenDeletionHandler;
}
