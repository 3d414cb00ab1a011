// Stand-in for Unity's Resources and TextAsset (not the engine; just enough for the game's scripts to run): objects the host registers by path, then files under EngineHost.ResourceFolders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        static readonly string[] textTypes = { ".txt", ".json", ".xml", ".bytes", ".csv" };
        static readonly string[] imageTypes = { ".png", ".jpg", ".jpeg" };
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            Object found;
            if (!loaded.TryGetValue(path, out found))
            {
                found = LoadFile(path);
                if (found != null)
                {
                    loaded[path] = found;
                }
            }
            return found;
        }

        // A prefab loads as one of its root's components too, as in Unity.
        public static T Load<T>(string path) where T : Object
        {
            Object found = Load(path);
            if (found is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return (T)(Object)((GameObject)found).GetComponent(typeof(T));
            }
            return found as T;
        }

        // Inactive objects and templates too.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return EngineHost.FindAll(type, true);
        }

        static Object LoadFile(string path)
        {
            foreach (string folder in EngineHost.ResourceFolders)
            {
                foreach (string extension in textTypes)
                {
                    string file = Path.Combine(folder, path + extension);
                    if (File.Exists(file))
                    {
                        string text = new UTF8Encoding(false).GetString(File.ReadAllBytes(file)).TrimStart('\uFEFF');
                        return new TextAsset(text) { name = Path.GetFileName(path) };
                    }
                }
                foreach (string extension in imageTypes)
                {
                    if (File.Exists(Path.Combine(folder, path + extension)))
                    {
                        // An image loads only as a Sprite, so Load<Texture2D> on it gives null
                        // here. In Unity, the untyped Load returns the image's Texture2D and
                        // Load<Texture2D> finds it.
                        var texture = new Texture2D(1, 1) { name = Path.GetFileName(path) };
                        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                        sprite.name = texture.name;
                        return sprite;
                    }
                }
            }
            return null;
        }
    }
}
