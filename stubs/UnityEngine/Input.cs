// Stand-in for Unity's Input (not the engine; just enough for the game's scripts to run): key states, typed text and mouse position fed by EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; private set; } = "";

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key) || tapped.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void Type(string text)
        {
            inputString += text;
        }

        internal static void Press(KeyCode key)
        {
            tapped.Add(key);
            down.Add(key);
            // As in the engine, Backspace and Return also give "\b" and "\n" in inputString.
            if (key == KeyCode.Backspace || key == KeyCode.Return)
            {
                inputString += key == KeyCode.Backspace ? "\b" : "\n";
            }
        }

        internal static void Hold(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key))
            {
                down.Add(key);
            }
            else if (!pressed)
            {
                held.Remove(key);
            }
        }

        // A tapped key is released on the next frame.
        internal static void EndFrame()
        {
            down.Clear();
            tapped.Clear();
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            held.Clear();
            mousePosition = default(Vector3);
        }
    }
}
