// Stand-in for Unity's UnityEngine.GameObject (not the engine; just enough for the game's scripts to run).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool template;
        internal bool keepOnLoad;

        /// <summary>
        /// Any string is accepted and stored here, while Unity throws a UnityException when a tag
        /// that is not defined in the project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            components.Add(transform);
            transform.go = this;
            EngineHost.objects.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return !template && activeInTree; }
        }

        // Active along the parent chain, templates included (GetComponentInChildren on a prefab).
        internal bool activeInTree
        {
            get { return active && (transform.parentT is null || transform.parentT.go.activeInTree); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                {
                    transform.BecomeRect();
                }
                return transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                {
                    AddComponent(require.type);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.go = this;
            components.Add(component);
            EngineHost.Added(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            Collect(found, false, true);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInTree)
            {
                Collect(found, includeInactive, false);
            }
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive, bool selfOnly)
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            if (selfOnly)
            {
                return;
            }
            foreach (Transform child in transform.children)
            {
                if (includeInactive || child.go.active)
                {
                    child.go.Collect(found, includeInactive, false);
                }
            }
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, new[] { value });
        }

        void Send(string methodName, object[] args)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    received |= EngineHost.Send((MonoBehaviour)c, methodName, args);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 1; i >= 0 && match; i--)
                {
                    match = !(t is null) && t.go.name == parts[i];
                    if (match && i > 0)
                    {
                        t = t.parentT;
                    }
                }
                if (match && (!rooted || t.parentT is null))
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Tags are compared as plain strings, so a tag that was never defined finds nothing and
        /// gives null in this stub, unlike Unity, which throws a UnityException for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
