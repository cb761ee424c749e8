// Stand-in for Unity (UnityEngine): PlayerPrefs kept in memory, saved to PlayerPrefs.json in Application.persistentDataPath
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    /// <summary>
    /// Only string values can be read or written in this stub; Unity's PlayerPrefs also offers int
    /// and float values, HasKey, DeleteKey and DeleteAll.
    /// </summary>
    public sealed class PlayerPrefs {
        static Dictionary<string, string[]> prefs; // key -> { kind, value }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string[]> Prefs {
            get {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return prefs;
            }
        }
        internal static void Unload() { prefs = null; }

        static string Get(string key, string kind) { string[] v; return Prefs.TryGetValue(key, out v) && v[0] == kind ? v[1] : null; }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = new[] { "s", value ?? "" }; }
        public static void Save() { if (prefs != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs)); }
    }
}
