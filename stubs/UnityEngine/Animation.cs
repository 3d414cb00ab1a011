// Stand-in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour (not the engine; just enough for the game's scripts to run)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One row of an animator's state table: the animator is in <see cref="state"/> while the bool
    /// <see cref="parameter"/> is true; <see cref="behaviours"/> are told when it enters, stays in and leaves it.
    /// </summary>
    [Serializable]
    public class AnimatorStateRule
    {
        public string state;
        public string parameter;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
        }

        public bool IsName(string name)
        {
            return name == m_Name;
        }

        /// <summary>
        /// Seconds since the state was entered; every state lasts one second.
        /// </summary>
        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// Parameters and layer weights, with no clips. The current state is the first rule of <see cref="states"/>
    /// whose bool is true, else "Idle" (all layers report it). Each frame the animator notices a change of state
    /// and calls the rules' behaviours.
    /// </summary>
    public class Animator : MonoBehaviour
    {
        private const string DefaultState = "Idle";

        public List<AnimatorStateRule> states = new List<AnimatorStateRule>();

        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        private AnimatorStateRule m_Rule;
        private string m_State;
        private float m_StateTime;

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return m_Bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return m_Floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            m_LayerWeights[layerIndex] = weight;
        }

        /// <summary>
        /// Layer 0 weighs 1 and the others 0 until set.
        /// </summary>
        public float GetLayerWeight(int layerIndex)
        {
            float value;
            return m_LayerWeights.TryGetValue(layerIndex, out value) ? value : layerIndex == 0 ? 1f : 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateRule rule = CurrentRule();
            string state = rule == null ? DefaultState : rule.state;
            return new AnimatorStateInfo(state, state == m_State ? m_StateTime : 0f);
        }

        private AnimatorStateRule CurrentRule()
        {
            foreach (AnimatorStateRule rule in states)
            {
                if (GetBool(rule.parameter))
                {
                    return rule;
                }
            }
            return null;
        }

        private void Update()
        {
            AnimatorStateRule rule = CurrentRule();
            string state = rule == null ? DefaultState : rule.state;
            if (state != m_State)
            {
                if (m_Rule != null)
                {
                    foreach (StateMachineBehaviour behaviour in m_Rule.behaviours)
                    {
                        behaviour.OnStateExit(this, new AnimatorStateInfo(m_State, m_StateTime), 0);
                    }
                }
                m_Rule = rule;
                m_State = state;
                m_StateTime = 0f;
                if (m_Rule != null)
                {
                    foreach (StateMachineBehaviour behaviour in m_Rule.behaviours)
                    {
                        behaviour.OnStateEnter(this, new AnimatorStateInfo(m_State, 0f), 0);
                    }
                }
            }
            else
            {
                m_StateTime += Time.deltaTime;
            }
            if (m_Rule != null)
            {
                foreach (StateMachineBehaviour behaviour in m_Rule.behaviours)
                {
                    behaviour.OnStateUpdate(this, new AnimatorStateInfo(m_State, m_StateTime), 0);
                }
            }
        }
    }
}
