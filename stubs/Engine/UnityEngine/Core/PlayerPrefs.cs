// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in a JSON file so they last between runs.
// The file is $PLAYERPREFS_FILE, else playerprefs.json in the user's application-data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string path;

        /// <summary>Forgets what was read, so the next call reads the file that the setting names now.</summary>
        internal static void Reload()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Games", "playerprefs.json");
            values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                if (path == null) Reload();
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                {
                    foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)))
                    {
                        values[pair.Key] = pair.Value is double d ? (float)d : pair.Value is long l ? (int)l : pair.Value;
                    }
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set writes the whole file at once, and DeleteKey and DeleteAll do too, while
            // Unity keeps changes in memory until Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(Values));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
