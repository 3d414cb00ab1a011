// Stand-in for Unity's player loop (not the engine; just enough for the game's scripts to run): the frame loop, script messages, scenes and prefab templates, driven by the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> deferredQueue = new List<Behaviour>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<AsyncOperation, Action>> sceneLoads = new List<KeyValuePair<AsyncOperation, Action>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth;

        /// <summary>Folders Resources.Load searches for files (kept by Reset).</summary>
        public static List<string> ResourceFolders { get; } = new List<string>();

        public static Vector3 MousePosition
        {
            get { return Input.mousePosition; }
            set { Input.mousePosition = value; }
        }

        /// <summary>Objects and components created inside get Awake/OnEnable only when build returns, in creation order (a scene load).</summary>
        public static void Deferred(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth > 0)
            {
                return;
            }
            Behaviour[] queued = deferredQueue.ToArray();
            deferredQueue.Clear();
            foreach (Behaviour b in queued)
            {
                b.deferred = false;
            }
            foreach (Behaviour b in queued)
            {
                if (!b.destroyed && b.go.activeInHierarchy)
                {
                    Wake(b);
                }
            }
        }

        /// <summary>Makes root and its hierarchy a prefab template: outside the scene, never messaged or found, kept by level loads.</summary>
        public static GameObject MakeTemplate(GameObject root)
        {
            root.template = true;
            foreach (Component c in root.components)
            {
                var b = c as Behaviour;
                if (!(b is null))
                {
                    b.live = false;
                    b.deferred = false;
                }
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in root.transform.children)
            {
                MakeTemplate(child.go);
            }
            return root;
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>What Resources.Load(path) returns (prefabs).</summary>
        public static void RegisterResource(string path, Object obj)
        {
            Resources.loaded[path] = obj;
        }

        /// <summary>One frame: Start, Update, coroutines, LateUpdate, pending Destroy()s, async loads; then this frame's input is cleared.</summary>
        public static void Frame(float dt = 1f / 30f)
        {
            // Game time moves by the given step, 1/30 s by default, not by the real time that
            // passed as in Unity.
            Time.Advance(dt);
            Behaviour[] starting = startQueue.ToArray();
            startQueue.Clear();
            foreach (Behaviour b in starting)
            {
                if (!b.destroyed && b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
            SendToLive("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready)
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            SendToLive("LateUpdate");
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            objects.RemoveAll(go => go.destroyed);
            // A queued load goes to progress 0.5 on the first frame, then runs its build and sets
            // isDone on the second; in Unity the number of frames depends on the loading work.
            foreach (KeyValuePair<AsyncOperation, Action> load in sceneLoads.ToArray())
            {
                if (load.Key.progress > 0f)
                {
                    sceneLoads.Remove(load);
                    load.Value();
                    load.Key.isDone = true;
                    load.Key.progress = 1f;
                }
                else
                {
                    load.Key.progress = 0.5f;
                }
            }
            Input.EndFrame();
        }

        /// <summary>Frames at 30 per second of (unscaled) game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 30f - 0.001f);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>OnApplicationQuit to every script on an active object, then PlayerPrefs.Save().</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Focus(bool focus)
        {
            Broadcast("OnApplicationFocus", new object[] { focus });
        }

        /// <summary>A host-dispatched call (a click): an exception is logged and play goes on.</summary>
        public static void Invoke(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Becomes Input.inputString for the next frame ('\n' Enter, '\b' backspace).</summary>
        public static void TypeText(string text)
        {
            Input.Type(text);
        }

        /// <summary>GetKeyDown and GetKey on the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void HoldKey(KeyCode key, bool down)
        {
            Input.Hold(key, down);
        }

        /// <summary>Destroys everything without messages and clears registrations, time, input, log subscribers; reloads PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            coroutines.Clear();
            deferredQueue.Clear();
            startQueue.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            sceneLoads.Clear();
            Resources.loaded.Clear();
            deferDepth = 0;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Debug.isDebugBuild = true;
            PlayerPrefs.Load();
        }

        internal static void LoadScene(string name, bool additive)
        {
            Action build = SceneBuild(name, additive);
            if (build != null)
            {
                build();
            }
        }

        internal static AsyncOperation LoadSceneLater(string name, bool additive)
        {
            Action build = SceneBuild(name, additive);
            if (build == null)
            {
                return null;
            }
            var operation = new AsyncOperation();
            sceneLoads.Add(new KeyValuePair<AsyncOperation, Action>(operation, build));
            return operation;
        }

        static Action SceneBuild(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return () =>
            {
                if (!additive)
                {
                    foreach (GameObject go in objects.ToArray())
                    {
                        if (!go.destroyed && !go.template && !go.keepOnLoad && go.transform.parentT is null)
                        {
                            DestroyNow(go);
                        }
                    }
                }
                Deferred(build);
            };
        }

        internal static Object[] FindAll(Type type, bool hidden)
        {
            var found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !(hidden || go.activeInHierarchy))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && (hidden || !(c is Behaviour) || ((Behaviour)c).enabled))
                    {
                        found.Add(c);
                    }
                }
            }
            Array array = Array.CreateInstance(type, found.Count);
            ((ICollection)found).CopyTo(array, 0);
            return (Object[])array;
        }

        internal static void Added(Component c)
        {
            var b = c as Behaviour;
            if (b is null || c.go.template)
            {
                return;
            }
            if (deferDepth > 0)
            {
                b.deferred = true;
                deferredQueue.Add(b);
            }
            else if (c.go.activeInHierarchy)
            {
                Wake(b);
            }
        }

        // Awake once, then OnEnable if enabled; Start is queued for the next frame.
        static void Wake(Behaviour b)
        {
            if (b.deferred || b.destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake", null);
            }
            if (b.enabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
            {
                b.live = true;
                Send(b, "OnEnable", null);
                if (!b.started)
                {
                    startQueue.Add(b);
                }
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.live)
            {
                b.live = false;
                Send(b, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.enabled)
            {
                Sleep(b);
            }
            else if (b.go.activeInHierarchy)
            {
                Wake(b);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void ParentChanged(GameObject go, bool was)
        {
            Transform parent = go.transform.parentT;
            if (!(parent is null) && parent.go.template && !go.template)
            {
                if (was)
                {
                    Deactivate(go);
                }
                MakeTemplate(go);
                return;
            }
            ActiveChanged(go, was);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour && go.activeInHierarchy)
                {
                    Wake((Behaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        // OnDisable and the end of coroutines for what was active under go.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour)
                {
                    Sleep((Behaviour)c);
                }
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.go);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    c.done = true;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (Object.Alive(obj) && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj))
            {
                return;
            }
            var go = obj as GameObject;
            var component = obj as Component;
            if (!(go is null))
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                SendDestroy(go);
                go.transform.Attach(null);
                MarkDestroyed(go);
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (!(component is null))
            {
                var b = component as Behaviour;
                if (!(b is null))
                {
                    Sleep(b);
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy", null);
                    }
                }
                if (component is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)component);
                }
                component.go.components.Remove(component);
                component.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (!(b is null) && b.awoken && !b.destroyed)
                {
                    Send(b, "OnDestroy", null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendDestroy(child.go);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    StopCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.go);
            }
        }

        static void SendToLive(string message)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    var b = c as Behaviour;
                    if (!(b is null) && b.live && b.started && !b.destroyed)
                    {
                        Send(b, message, null);
                    }
                }
            }
        }

        static void Broadcast(string message, object[] args)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour && !c.destroyed)
                        {
                            Send((MonoBehaviour)c, message, args);
                        }
                    }
                }
            }
        }

        // Calls a script's message by reflection, private ones too; an exception is logged. False if it has none.
        internal static bool Send(Behaviour target, string message, object[] args)
        {
            MethodInfo method = Method(target.GetType(), message, args == null ? 0 : args.Length);
            if (method == null)
            {
                return false;
            }
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Length == 0 ? null : args, null);
                // Any message that returns an IEnumerator, Update and Awake included, is started
                // as a coroutine here, while Unity allows this only for Start and some other
                // messages.
                if (result is IEnumerator && target is MonoBehaviour)
                {
                    ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
            return true;
        }

        // An instance method of that name taking the arguments given, or none.
        static MethodInfo Method(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && !m.ContainsGenericParameters && (count == argCount || count == 0)
                        && (found == null || count > found.GetParameters().Length))
                    {
                        found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }
    }
}
