using System;
using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A way out of an activity: the actions to play, one after another, before the target
    /// activity starts.
    /// </summary>
    public class UIActivityTransition
    {
        private readonly List<UIAction> m_actions = new List<UIAction>();

        public UIActivity TargetActivity { get; private set; }

        public UIActivityTransition(UIActivity target)
        {
            TargetActivity = target;
        }

        public void AddActions(UIAction[] actions)
        {
            m_actions.AddRange(actions);
        }

        /// <summary>
        /// Starts the actions in turn, each once the one before has completed; onComplete gets the
        /// last action (null when there are none). Returns false when the first action refuses to
        /// start.
        /// </summary>
        public bool Attempt(Action<UIAction> onComplete)
        {
            return AttemptFrom(0, null, onComplete);
        }

        private bool AttemptFrom(int index, UIAction completed, Action<UIAction> onComplete)
        {
            if (index == m_actions.Count)
            {
                if (onComplete != null)
                {
                    onComplete(completed);
                }
                return true;
            }
            return m_actions[index].Attempt(action => AttemptFrom(index + 1, action, onComplete));
        }
    }
}
