using UnityEngine;

namespace Engine
{
    /// <summary>
    /// Access to components meant to exist once.
    /// </summary>
    public static class Singleton
    {
        /// <summary>
        /// Returns the active component of type T, or creates an object holding one that is kept
        /// across level loads.
        /// </summary>
        public static T GetOrCreateComponent<T>() where T : Component
        {
            T component = Object.FindObjectOfType<T>();
            if (component == null)
            {
                var go = new GameObject(typeof(T).Name);
                Object.DontDestroyOnLoad(go);
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
