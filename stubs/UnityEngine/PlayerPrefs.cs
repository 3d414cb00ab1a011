// Stand-in for Unity's PlayerPrefs (not the engine; just enough for the game's scripts to run): kept in the text file FilePath names, one "key<TAB>type<TAB>value" a line.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        // Setting it loads that file (none yet: empty prefs); null keeps them in memory only.
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                // Load clears the table first, so keys set since the last Save are dropped, even
                // when the new path is the same as the old one.
                Load();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        /// <summary>
        /// Only this method writes the file. Unity also writes prefs to disk on its own when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            if (filePath == null)
            {
                return;
            }
            var text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
                    : pair.Value is int ? ((int)pair.Value).ToString(CultureInfo.InvariantCulture) : (string)pair.Value;
                text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(filePath, text.ToString());
        }

        internal static void Load()
        {
            values.Clear();
            if (filePath == null || !File.Exists(filePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                {
                    continue;
                }
                string key = Unescape(parts[0]);
                string value = Unescape(parts[2]);
                if (parts[1] == "int")
                {
                    values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                }
                else if (parts[1] == "float")
                {
                    values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    values[key] = value;
                }
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char next = s[++i];
                    c = next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next;
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }
}
