/*
 * Generic finite state machine keyed by a value type. Each key is registered to a state once; Run
 * calls every registered state's Init, and Goto switches states by calling Exit on the old state
 * and Enter on the new one. Update runs the current state's Execute each time it is called. Named
 * transitions map a lowercased name from a source key to a target key, and AttemptTransition
 * follows one from the current key. Signals reach only the current state.
 */
using Engine.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Engine.Systems.FSM
{
	// BasicStateMachine
	// Doesn't support complex state machines. Suitable for all those meta state machines.
	// <TKey> for integers may prefer to have a default enum eg. eMainGameState.BOOTUP = 0 ...
	public class BasicStateMachine<TKey> : StateMachine<TKey, State<TKey>> where TKey : struct
	{}
		
	public class StateMachine<TKey, TState> : IStateMachine<TKey>
		where TKey: struct
		where TState: class, IState<TKey>
	{
		public	StateMachine()
		{}

		//-------------------------------------------------------------------------
		public TState CurrentStateObject
		{
			get	{ return m_currentState; }
		}
		
		public TKey CurrentState
		{
			get	{ return m_currentStateKey; }
			// An unregistered key throws before anything changes, so the old state stays current.
			// Enter runs after both fields are updated, so code in OnEnter sees the new key.
			private set
			{
				TState state;
				if(!m_statesByKey.TryGetValue(value, out state))
					throw new Exception(string.Format("State \"{0}\" has not been assigned.", value));
				
				// Skipped on the first switch, when no state is current yet.
				if(m_currentState != null)
					m_currentState.Exit();
				
				m_currentStateKey = value;
				m_currentState = state; 

				if(m_currentState != null)
					m_currentState.Enter();

				// Once set, Goto stops forcing switches to the key that is already current.
				m_stateAssigned = true;
			}
		}
		
		public void SendSignal(ISignal signal)
		{
			if(m_currentState != null)
				m_currentState.OnSignal(signal);
		}

		public void Update()
		{
			try
			{
				// Exceptions are logged rather than rethrown. The failing state stays current and
				// runs again on the next Update.
				if(m_currentState != null)
					m_currentState.Execute();
			}
			catch (Exception e)
			{
				Debug.Log(String.Format("Encountered error while executing state \"{0}\"", m_currentStateKey));
				Debug.LogException(e);
			}
		}
		
		public void AddState(TKey key, TState state)
		{
			// The duplicate check runs before the null check, so a null passed for a used key
			// reports a duplicate.
			if(m_statesByKey.ContainsKey(key))
				throw new ArgumentException(String.Format("A state handler has already been assigned for the state \"{0}\".", key));

			if(state == null)
				throw new ArgumentNullException("state");

			// Back-reference that lets the state's GotoState and AttemptTransition reach this
			// machine.
			state.StateMachine = this;
			m_statesByKey.Add(key, state);
		}
		
		public void Goto(TKey state, bool force=false)
		{
			// Before any state is assigned, the current key is default(TKey), for example 0.
			// Without forcing, Goto(0) would be skipped as "no change" and no state would ever be
			// entered.
			force |= !m_stateAssigned;

			// Going to the current key without force does nothing; no Exit or Enter is called.
			if(force || !state.Equals(CurrentState))
			{	
				CurrentState = state;
			}
		}

		public	void Run()
		{
			// Repeat calls return at once, so Init runs only for states registered by the first
			// Run. States added later are never initialised here.
			if(m_isRunning)
				return;
			
			foreach(var pair in m_statesByKey)
				pair.Value.Init();
			
			m_isRunning = true;
		}

		public void AddTransition(string name, TKey from, TKey to)
		{
			Dictionary<string, TKey> transition;

			// A new inner table is created when needed and stored back below. Adding the same name
			// twice from one source overwrites the target.
			if(!m_transitionTable.TryGetValue(from, out transition))
				transition = new Dictionary<string,TKey>();	
			
			transition[name.ToLower()] = to;
			
			m_transitionTable[from] = transition;
		}
		
		public bool AttemptTransition(string name)
		{
			Dictionary<string, TKey> transition;
			TKey	to;
			// Both the stored and requested names are lowercased, so "Start" and "start" match.
			if(m_transitionTable.TryGetValue(m_currentStateKey, out transition) && transition.TryGetValue(name.ToLower(), out to))
			{
				// Forced, so a transition whose target is the current state still runs Exit and
				// Enter again.
				Goto(to, true);
				return true;
			}
			else
			{
				Debug.LogWarning(string.Format("Unable to find transition \"{0}\" from state \"{1}\".", name, m_currentState));
				return false;
			}
		}
		
		protected bool m_stateAssigned;
		protected bool m_isRunning;
		
		protected TKey	m_currentStateKey;
		protected TState m_currentState = null;
		
		protected Dictionary<TKey, TState> m_statesByKey = new Dictionary<TKey, TState>();
		Dictionary<TKey, Dictionary<string, TKey>> m_transitionTable = new Dictionary<TKey, Dictionary<string, TKey>>();
	}
}
