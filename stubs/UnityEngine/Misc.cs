// Stand-in for Unity's ScriptableObject (not the engine; just enough for the game's scripts to run)
using System;

namespace UnityEngine
{
    /// <summary>
    /// A data object that lives outside the scene (the StateMachineBehaviours of an animator are ones).
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
