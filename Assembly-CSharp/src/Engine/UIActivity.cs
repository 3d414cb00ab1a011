/*
 * UIActivity is a named state with Begin, Update and End guarded by IsRunning, with exceptions
 * logged. It also keeps signal handlers keyed by lower-cased name and a list of outgoing
 * transitions. UIController holds the current activity. Setting it ends the old one, raises
 * ActivityChanged and begins the new one. RequestActivity runs the first transition from the
 * current activity to the named target and switches when that transition's completion callback
 * fires. ForceActivity switches at once. Signals go to the current activity, and the owner must
 * call the controller's Update each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Engine.Properties;
using System;

namespace Engine
{
    public abstract class UIActivity : MonoBehaviour, IActivity
    {
        /// <summary>
        /// Controller that RequestActivity forwards to; set once in the constructor.
        /// </summary>
        private readonly UIController m_controller;
        private List<UIActivityTransition> m_transitions = new List<UIActivityTransition>();
        /// <summary>
        /// Keys are lower-cased, so SendSignal matches signals regardless of letter case.
        /// </summary>
        private Dictionary<string, Action<string>> m_handlersByName = new Dictionary<string, Action<string>>();

        public string Name { get; private set; }
        public bool IsRunning { get; private set; }

        protected UIActivity(string name, UIController controller)
        {
            m_controller = controller;
            Name = name;
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnBegin()
        {
        }

        protected virtual void OnEnd(UIActivity nextActivity)
        {
        }

        /// <summary>
        /// Ignored while running. IsRunning is set before OnBegin, so an activity whose OnBegin
        /// throws still counts as running and the error is only logged.
        /// </summary>
        public void Begin()
        {
            if (IsRunning)
            {
                return;
            }
            try
            {
                IsRunning = true;
                OnBegin();
            }
            catch (Exception ex)
            {
                Debug.LogError("Encountered error during begin on activity \"" + Name + "\". " + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing until Begin has run; exceptions from OnUpdate are logged and not rethrown.
        /// </summary>
        public void Update()
        {
            if (!IsRunning)
            {
                return;
            }
            try
            {
                OnUpdate();
            }
            catch (Exception ex)
            {
                Debug.LogError("Encountered error during update on activity \"" + Name + "\"" + ex.Message);
            }
        }

        /// <summary>
        /// IsRunning is cleared only after OnEnd returns, so if OnEnd throws the activity stays
        /// running and a later End calls OnEnd again.
        /// </summary>
        public void End(UIActivity nextActivity)
        {
            if (!IsRunning)
            {
                return;
            }
            try
            {
                OnEnd(nextActivity);
                IsRunning = false;
            }
            catch (Exception ex)
            {
                Debug.LogError("Encountered error during end on activity \"" + Name + "\"" + ex.Message);
            }
        }

        public bool RequestActivity(string activityName)
        {
            return m_controller.RequestActivity(activityName);
        }

        /// <summary>
        /// Lower-cases the signal for lookup but passes the original text to the handler; unknown
        /// signals are ignored, and a null signal throws from ToLower.
        /// </summary>
        public void SendSignal(string signal)
        {
            Action<string> handler;
            if (m_handlersByName.TryGetValue(signal.ToLower(), out handler)
                && handler != null) {
                handler(signal);
            }
        }

        /// <summary>
        /// Dictionary.Add throws if a handler is already registered under the same name in any
        /// letter case.
        /// </summary>
        protected void AddSignalHandler(string signal, Action<string> handler)
        {
            m_handlersByName.Add(signal.ToLower(), handler);
        }

        public void AddTransitions(IEnumerable<UIActivityTransition> transitions)
        {
            m_transitions.AddRange(transitions);
        }

        public void AddTransitions(params UIActivityTransition[] transition)
        {
            m_transitions.AddRange(transition);
        }

        /// <summary>
        /// Builds a transition to targetActivity carrying the given actions and appends it to this
        /// activity's list.
        /// </summary>
        public void AddTransition(UIActivity targetActivity, params UIAction[] transitionActions)
        {
            var transition = new UIActivityTransition(targetActivity);
            transition.AddActions(transitionActions);

            AddTransitions(transition);
        }

        /// <summary>
        /// Returns every matching transition in insertion order; the controller uses only the
        /// first.
        /// </summary>
        public bool FindTransitions(Predicate<UIActivityTransition> predicate, out List<UIActivityTransition> out_transitions)
        {
            out_transitions = m_transitions.FindAll(predicate);

            return out_transitions.Count != 0;
        }

        /// <summary>
        /// Called by the controller once a requested transition's Attempt succeeds, before the
        /// current activity ends.
        /// </summary>
        public virtual void OnTransitioningTo()
        {
        }
    }

    public class UIController
    {
        /// <summary>
        /// Changed only through the CurrentActivity setter, which runs End and Begin.
        /// </summary>
        private UIActivity m_currentActivity;

        /// <summary>
        /// Filled by AddActivity under lower-cased names; RequestActivity and ForceActivity find
        /// targets through the current activity's transitions, not this map.
        /// </summary>
        private readonly Dictionary<string, UIActivity> m_activitiesByName = new Dictionary<string, UIActivity>();

        public delegate void ActivityChangedDelegate(UIActivity newActivity, UIActivity oldActivity);
        public event ActivityChangedDelegate ActivityChanging;
        public event ActivityChangedDelegate ActivityChanged;

        public UIActivity CurrentActivity
        {
            get
            {
                return m_currentActivity;
            }
            // Order: old End(new), field swap, ActivityChanged(new, old), then new Begin;
            // assigning the current activity again does nothing.
            set
            {
                if (m_currentActivity != value)
                {
                    //we admit we are not done if we are replacing
                    if (m_currentActivity != null)
                    {
                        m_currentActivity.End(value);
                    }

                    var old = m_currentActivity;
                    m_currentActivity = value;

                    if (ActivityChanged != null)
                    {
                        ActivityChanged(m_currentActivity, old);
                    }
                    if (m_currentActivity != null)
                    {
                        m_currentActivity.Begin();
                    }
                }
            }
        }

        public bool IsTransitioning { get; private set; }

        public bool RequestActivity(string activityName)
        {
            return RequestActivity(activityName, null);
        }

        public bool ForceActivity(string activityName)
        {
            return ForceActivity(activityName, null);
        }

        /// <summary>
        /// Switches without running transition actions, but still needs a transition from the
        /// current activity to the named target and returns false if there is none. CurrentActivity
        /// must be non-null, and names match case-sensitively.
        /// </summary>
        public bool ForceActivity(string activityName, Action<UIController, UIActivity> onCompleteCallback)
        {
            IsTransitioning = false;

            List<UIActivityTransition> transitions;
            if (CurrentActivity.FindTransitions(transition =>
                                               transition.TargetActivity.Name == activityName,
                                               out transitions))
            {
                // Only the first matching transition is used.
                var transition = transitions[0];

                if (CurrentActivity != null && CurrentActivity.Name.Equals(activityName))
                {
                    if (onCompleteCallback != null)
                    {
                        onCompleteCallback(this, transition.TargetActivity);
                    }
                    return true;
                }

                //force start it
                CurrentActivity.End(transition.TargetActivity);

                // The setter's own End call on the old activity then returns early, because End
                // above already cleared IsRunning.
                StartActivity(transition.TargetActivity);
                if (onCompleteCallback != null)
                {
                    onCompleteCallback(this, transition.TargetActivity);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises ActivityChanging, then runs the first matching transition through Attempt; the
        /// switch happens in the completion callback. It returns false when there is no such
        /// transition or Attempt fails, and in the latter case ActivityChanging has already fired.
        /// </summary>
        public bool RequestActivity(string activityName, Action<UIController, UIActivity> onCompleteCallback)
        {
            List<UIActivityTransition> transitions;
            if (CurrentActivity.FindTransitions(transition =>
                                               transition.TargetActivity.Name == activityName,
                                               out transitions))
            {
                var transition = transitions[0];
                var nextActivity = transition.TargetActivity;

                // Reached only when the current activity has a transition to itself; it reports
                // completion without switching or attempting actions.
                if (CurrentActivity != null && CurrentActivity.Name.Equals(activityName))
                {
                    if (onCompleteCallback != null)
                    {
                        onCompleteCallback(this, nextActivity);
                    }
                    return true;
                }

                if (ActivityChanging != null)
                {
                    ActivityChanging(nextActivity, CurrentActivity);
                }

                if (transition.Attempt(action => 
                    {
                        StartActivity(nextActivity);
                        if (onCompleteCallback != null)
                        {
                            onCompleteCallback(this, nextActivity);
                        }
                    }))
                {
                    // The current activity ends here, while the next one starts only when the
                    // transition completes (at once when its actions completed inside Attempt).
                    nextActivity.OnTransitioningTo();
                    if (CurrentActivity != nextActivity)
                    {
                        // Stays true until the completion callback reaches StartActivity;
                        // ForceActivity also clears it.
                        IsTransitioning = true;
                        CurrentActivity.End(nextActivity);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clears the transition flag and switches through the setter, which begins this activity
        /// and ends the old one unless it already ended.
        /// </summary>
        private void StartActivity(UIActivity activity)
        {
            IsTransitioning = false;
            CurrentActivity = activity;
        }

        /// <summary>
        /// Forwards to the current activity; ignored when there is none.
        /// </summary>
        public void Signal(string signal)
        {
            OnUISignal(signal);
        }

        private void OnUISignal(string message)
        {
            if (CurrentActivity != null)
            {
                CurrentActivity.SendSignal(message);
            }
        }

        /// <summary>
        /// Keys are lower-cased; adding two activities whose names differ only in case throws.
        /// </summary>
        protected void AddActivity(UIActivity activity)
        {
            m_activitiesByName.Add(activity.Name.ToLower(), activity);
        }

        /// <summary>
        /// The controller is a plain class, so its owner must call this each frame to drive the
        /// current activity's OnUpdate.
        /// </summary>
        public void Update()
        {
            if (CurrentActivity != null)
            {
                CurrentActivity.Update();
            }
        }
    }
}
