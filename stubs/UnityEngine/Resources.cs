// Stand-in for Unity's Resources and TextAsset (not the engine; just enough for the game's scripts to run): objects the host registers by path, then files under EngineHost.ResourceFolders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
        }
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
                        return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                    }
                }
                foreach (string extension in imageTypes)
                {
                    string file = Path.Combine(folder, path + extension);
                    if (File.Exists(file))
                    {
                        int width, height;
                        ImageSize(File.ReadAllBytes(file), out width, out height);
                        var texture = new Texture2D(width, height);
                        texture.name = Path.GetFileName(path);
                        Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
                        sprite.name = texture.name;
                        return sprite;
                    }
                }
            }
            return null;
        }

        // Width and height from a PNG's IHDR or a JPEG's start-of-frame header; no decoding.
        static void ImageSize(byte[] data, out int width, out int height)
        {
            width = height = 1;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return;
            }
            int i = 2;
            while (i + 9 < data.Length && data[i] == 0xFF)
            {
                int marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return;
                }
                i += 2 + ((data[i + 2] << 8) | data[i + 3]);
            }
        }
    }
}
