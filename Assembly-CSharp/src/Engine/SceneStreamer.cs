/*
 * Queues scene-load requests and runs them one at a time. A SceneLoader performs one load, sync or
 * async. After completion it waits a set number of frames, finds the Scene marker component by
 * name, and raises Complete. SceneStreamer subscribes OnSceneLoaded to every loader, registers
 * loaded scenes by name, and clears its active loader so the next request can start. It forgets
 * scenes when they raise Unloaded. Its Update must run each frame, from Unity or from LoadScene,
 * to advance the active loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Engine
{
    /// <summary>
    /// Exception that records the scene name it concerns.
    /// </summary>
    public class SceneLoadException : Exception
    {
        public string SceneName;

        public SceneLoadException(string sceneName)
        {
            SceneName = sceneName;
        }
    }

    public class SceneLoader
    {
        public const int c_postLoadDelay = 2;    //Number of frames to wait after load is completed before returning active instance

        /// <summary>
        /// Frame count at which the load finished; Update measures the post-load delay from it.
        /// </summary>
        private int m_loadCompleteFrame;
        private Scene m_loadedScene;
        private AsyncOperation m_asyncloader;
        /// <summary>
        /// Update proceeds once Time.frameCount minus m_loadCompleteFrame reaches this plus one:
        /// with the default 2 and completion on frame 100, the marker search starts on frame 103.
        /// </summary>
        private int m_postLoadFrameDelay;

        public event Action<Scene> Complete;

        public bool IsLoaded { get; private set; }
        public bool IsLoading { get; private set; }
        public string SceneName { get; set; }
        public bool Additive { get; set; }
        public bool ASync { get; set; }
        public Scene LoadedScene
        {
            get
            {
                return m_loadedScene;
            }
            // A non-null scene gets its OnLoaded hook and a log line; Update assigns this on every
            // call that searches, so a slow-to-appear marker is retried.
            private set
            {
                m_loadedScene = value;
                if (m_loadedScene != null)
                {
                    m_loadedScene.OnLoaded();
                    Debug.Log("Successfully loaded scene \"" + m_loadedScene.SceneName + "\"");
                }
            }
        }

        /// <summary>
        /// Only stores settings; nothing loads until Load is called.
        /// </summary>
        public SceneLoader(string sceneName, Action<Scene> onComplete, bool async = true, bool additive = false, int postLoadFrameDelay = c_postLoadDelay)
        {
            Complete = onComplete;
            SceneName = sceneName;
            Additive = additive;
            ASync = async;
            m_postLoadFrameDelay = postLoadFrameDelay;
        }

        /// <summary>
        /// Invokes each Complete subscriber separately, so one that throws is logged and the rest
        /// still run. It is used for finished loads and for requests of scenes already registered.
        /// </summary>
        public void ForceRaiseCompletedEvent(Scene loadedScene)
        {
            if (Complete != null)
            {
                foreach (Delegate del in Complete.GetInvocationList())
                {
                    try
                    {
                        del.DynamicInvoke(loadedScene);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Two phases: while loading, it polls the async operation and stamps the completion frame;
        /// once loaded and past the delay, it searches for the marker and raises Complete when one
        /// is found.
        /// </summary>
        public void Update()
        {
            if (IsLoading)
            {
                // Only async loads reach here, since a sync Load clears IsLoading before
                // returning.
                var isProgressionComplete = m_asyncloader.isDone;
                if (isProgressionComplete)
                {
                    m_loadCompleteFrame = Time.frameCount;
                    IsLoading = false;
                    IsLoaded = true;
                }
            }
            else if (IsLoaded && (Time.frameCount - m_loadCompleteFrame >= m_postLoadFrameDelay + 1))
            {
                // The loaded content must contain a Scene component whose SceneName equals this
                // loader's SceneName, or Complete is never raised.
                LoadedScene = Scene.FindMarker(SceneName);

                if (LoadedScene != null)
                {
                    ForceRaiseCompletedEvent(m_loadedScene);
                }
            }
        }

        /// <summary>
        /// Repeat calls during an async load are ignored; a null async operation leaves IsLoading
        /// and IsLoaded false, and the streamer drops the request.
        /// </summary>
        public void Load()
        {
            if (!IsLoading)
            {
                if (ASync)
                {
                    m_asyncloader = Additive ? Application.LoadLevelAdditiveAsync(SceneName)
                                             : Application.LoadLevelAsync(SceneName);
                    if (m_asyncloader == null)
                    {
                        Debug.LogError("Failed to load scene \"" + SceneName + "\".  Has it been added to the build settings?");
                    }
                    IsLoading = (m_asyncloader != null);
                }
                else
                {
                    IsLoading = true;

                    // Saved so the original step can be restored after the blocking load.
                    float fixedDeltaTime = Time.fixedDeltaTime;
                    //set fixeddeltatime to 0 here so that FixedUpdate-related distortions are not registered on sync scene loads
                    Time.fixedDeltaTime = 0f;

                    if (Additive)
                    {
                        Application.LoadLevelAdditive(SceneName);
                    }
                    else
                    {
                        Application.LoadLevel(SceneName);
                    }
                    // The blocking call has returned, so the loader goes straight to the loaded
                    // phase; Update still counts the post-load delay from this frame.
                    IsLoading = false;
                    IsLoaded = true;
                    m_loadCompleteFrame = Time.frameCount;  //prevent post load delay, this is a syncronous request

                    //and restore it here now
                    Time.fixedDeltaTime = fixedDeltaTime;
                }
            }
        }

        /// <summary>
        /// Returns the async operation's progress, which Unity reports from 0 to 1; returns 0 for
        /// sync loads and before Load starts one.
        /// </summary>
        public float GetProgressPercent()
        {
            return ASync && m_asyncloader != null ? m_asyncloader.progress : 0f;
        }
    }

    public class SceneStreamer : MonoBehaviour, IService, IGameService
    {
        /// <summary>
        /// The one loader being driven; while null, Update dequeues the next request. OnSceneLoaded
        /// clears it.
        /// </summary>
        private SceneLoader m_activeloader;
        private Queue<SceneLoader> m_requests = new Queue<SceneLoader>();
        /// <summary>
        /// Registered scene markers by SceneName; OnSceneLoaded and SetLoaded add entries and
        /// OnSceneUnloaded removes them.
        /// </summary>
        private Dictionary<string, Scene> m_loadedScenesByName = new Dictionary<string, Scene>();

        public static event Action<Scene> SceneLoaded;

        public static SceneStreamer Instance
        {
            get
            {
                return Singleton.GetOrCreateComponent<SceneStreamer>();
            }
        }

        public Scene GetLoadedScene(string sceneName)
        {
            Scene loadedScene;
            if (m_loadedScenesByName.TryGetValue(sceneName, out loadedScene))
            {
                return loadedScene;
            }
            return null;
        }

        public bool IsSceneLoaded(string sceneName)
        {
            return m_loadedScenesByName.ContainsKey(sceneName);
        }

        /// <summary>
        /// Static shortcut that routes the request through Instance.
        /// </summary>
        public static SceneLoader Load(string sceneName, Action<Scene> onComplete, bool async = true, bool additive = false, int postLoadFrameDelay = SceneLoader.c_postLoadDelay)
        {
            var streamer = Instance;

            return streamer.LoadScene(sceneName, onComplete, async, additive, postLoadFrameDelay);
        }

        /// <summary>
        /// A registered scene of the same name is unloaded first; its Unloaded event removes it
        /// from the map, so this request loads it fresh rather than completing at once.
        /// </summary>
        public SceneLoader LoadScene(string sceneName, Action<Scene> onComplete, bool async = true, bool additive = false, int postLoadFrameDelay = SceneLoader.c_postLoadDelay)
        {
            Scene oldScene;
            if (m_loadedScenesByName.TryGetValue(sceneName, out oldScene))
            {
                oldScene.Unload();
            }

            var loader = new SceneLoader(sceneName, onComplete, async, additive, postLoadFrameDelay);
            // Subscribed before queuing because the Update call below can complete the request
            // during this method.
            loader.Complete += OnSceneLoaded;   //should do this before enuming the request

            m_requests.Enqueue(loader);
            // Starts the request now if no loader is active; a sync load then finishes before this
            // returns, though Complete still waits for the post-load delay.
            Update();

            return loader;
        }

        /// <summary>
        /// Also raised for a repeat request of a scene already loaded, which stays registered once.
        /// </summary>
        void OnSceneLoaded(Scene loadedScene)
        {
            UnityEngine.Debug.LogFormat("Scene loaded {0}", (loadedScene != null ? loadedScene.SceneName : "Unknown."));

            // Removing before adding keeps a single subscription when the same scene is reported
            // more than once.
            loadedScene.Unloaded -= OnSceneUnloaded;
            loadedScene.Unloaded += OnSceneUnloaded;
            m_loadedScenesByName[loadedScene.SceneName] = loadedScene;

            // Frees the streamer so its next Update starts the following queued request.
            m_activeloader = null;
            SceneLoaded.SafeInvoke(loadedScene);
        }

        public void UnloadScene(string sceneName)
        {
            Scene oldScene;
            if (m_loadedScenesByName.TryGetValue(sceneName, out oldScene))
            {
                oldScene.Unload();
            }
        }

        /// <summary>
        /// Drops the scene from the map when it raises Unloaded; a name not in the map is ignored.
        /// </summary>
        void OnSceneUnloaded(Scene scene)
        {
            //get rid of the delegate to this
            scene.Unloaded -= OnSceneUnloaded;

            if (scene == null)
            {
                throw new ArgumentNullException("scene");
            }
            if (!m_loadedScenesByName.ContainsKey(scene.SceneName))
            {
                return;
            }
            m_loadedScenesByName.Remove(scene.SceneName);

            GC.Collect();
        }

        /// <summary>
        /// Registers a scene loaded outside the streamer exactly as a finished request would,
        /// including clearing the active loader and raising SceneLoaded.
        /// </summary>
        public void SetLoaded(Scene scene)
        {
            OnSceneLoaded(scene);
        }

        /// <summary>
        /// Requests for scenes already loaded complete at once and are skipped; the first unloaded
        /// one that starts loading becomes the active loader, and one that fails to start is dropped.
        /// </summary>
        void Update()
        {
            // Example: with queue [A registered, B not], A's callbacks fire and it is dropped,
            // then B starts loading and the loop stops with B active.
            while (m_activeloader == null && m_requests.Count > 0)
            {
                var request = m_requests.Dequeue();
                //only one loader at a time
                if (m_loadedScenesByName.ContainsKey(request.SceneName))
                {
                    request.ForceRaiseCompletedEvent(m_loadedScenesByName[request.SceneName]);
                    continue;
                }
                else
                {
                    request.Load();
                    if (request.IsLoading || request.IsLoaded)
                    {
                        m_activeloader = request;
                        break;
                    }
                }
            }

            if (m_activeloader != null)
            {
                //we always have to allow the loader to update until cleaned up
                m_activeloader.Update();
            }
         }

        void Awake()
        {
            // Keeps the streamer's GameObject alive across the non-additive loads it starts
            // itself.
            DontDestroyOnLoad(this);
        }
    }
}
