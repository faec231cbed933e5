// Stands in for UnityEngine.PlayerPrefs: values kept in a JSON file under Application.persistentDataPath, written by Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };
        static Store s_store;

        /// <summary>
        /// Unity keeps these values in a platform store, such as the registry on Windows, not in a
        /// JSON file like this one.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    Load();
                }
                return s_store;
            }
        }

        static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
        {
            T value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>A key holds one value of one type, as in Unity.</summary>
        static void Set<T>(Dictionary<string, T> values, string key, T value)
        {
            DeleteKey(key);
            values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0) => Get(Data.ints, key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(Data.floats, key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(Data.strings, key, defaultValue);
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetFloat(string key, float value) => Set(Data.floats, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll() => s_store = new Store();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, s_json));
        }

        /// <summary>Replaces the values with the saved file's (none when there is no file).</summary>
        internal static void Load()
        {
            s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_json) : new Store();
        }

        /// <summary>Empties the values and deletes the file.</summary>
        internal static void Clear()
        {
            s_store = new Store();
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }
}
