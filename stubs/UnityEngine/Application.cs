// Stand-in for Unity's Application, LogType and Debug (not the engine; just enough for the game's scripts to run).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's LogType also has Assert, numbered 1; this enum has no member for that value.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        static bool raising;

        public static bool isEditor
        {
            // Always false here, just as isPlaying is always true; Unity reports whether the
            // player runs inside the Editor and whether play mode is on.
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static string bundleIdentifier { get; } = "com.example.game";

        public static void OpenURL(string url)
        {
            // Only prints the URL to the console, where Unity asks the system to open it.
            Console.WriteLine("OpenURL: " + url);
        }

        public static void LoadLevel(string name)
        {
            EngineHost.LoadScene(name, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            EngineHost.LoadScene(name, true);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return EngineHost.LoadSceneLater(levelName, false);
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return EngineHost.LoadSceneLater(levelName, true);
        }

        // A log raised from inside a handler is printed but not raised again.
        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (raising || logMessageReceived == null)
            {
                return;
            }
            raising = true;
            try
            {
                logMessageReceived(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.WriteLine("[Error] " + e.GetType().Name + ": " + e.Message + " (in logMessageReceived)");
            }
            finally
            {
                raising = false;
            }
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            targetFrameRate = -1;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message)
        {
            Write(LogType.Log, Text(message), "");
        }

        public static void Log(object message, Object context)
        {
            // The context object is ignored here; Unity uses it to point at that object from the
            // Console.
            Log(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, Text(message), "");
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, Text(message), Environment.StackTrace);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(LogType type, string message, string stackTrace)
        {
            string label = type == LogType.Log ? "Log" : type == LogType.Warning ? "Warning" : "Error";
            Console.WriteLine("[" + label + "] " + message + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.Raise(message, stackTrace, type);
        }
    }
}
