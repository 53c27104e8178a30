// Stand-in for UnityEngine.PlayerPrefs (Unity engine): int/string preferences kept in
// <Application.persistentDataPath>/PlayerPrefs.json; a change is written at the end of its frame (or at once when made
// outside a frame), on Save, and before Engine.Reset reads the file of its folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Entry
        {
            public string type { get; set; }   // "int" or "string"
            public string value { get; set; }
        }

        static Dictionary<string, Entry> prefs = new Dictionary<string, Entry>();
        static bool dirty;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            dirty = false;
            prefs = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(FilePath))
                : new Dictionary<string, Entry>();
        }

        // End of a frame, and Engine.Reset before it switches folders.
        internal static void Flush() { if (dirty) Save(); }

        public static void Save()
        {
            dirty = false;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        static void Set(string key, string type, string value)
        {
            prefs[key] = new Entry { type = type, value = value };
            Changed();
        }

        static void Changed()
        {
            dirty = true;
            if (!Engine.inFrame) Save();
        }

        static string Get(string key, string type)
        {
            Entry e;
            return prefs.TryGetValue(key, out e) && e.type == type ? e.value : null;
        }

        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            return v != null ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteAll() { prefs.Clear(); Changed(); }
    }
}
