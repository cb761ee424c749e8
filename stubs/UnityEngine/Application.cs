// Stand-in for Unity (UnityEngine): Application (paths, platform flags, level, quit/URL and log callbacks recorded for the host)
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public sealed class Application {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static LogCallback registered;
        static string persistent;

        /// <summary>
        /// Fixed here: always playing, never the editor or web player, whereas Unity reports where
        /// the game actually runs.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isWebPlayer { get { return false; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath {
            get {
                if (persistent == null) SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent"));
                return persistent;
            }
        }
        // host side
        public static void SetPersistentDataPath(string path) { Directory.CreateDirectory(path); persistent = path; PlayerPrefs.Unload(); }

        public static int loadedLevel { get; private set; }
        /// <summary>
        /// Only the index changes here; Unity also loads that scene.
        /// </summary>
        public static void LoadLevel(int index) { loadedLevel = index; }

        public static bool QuitRequested;                             // host side
        public static readonly List<string> OpenedURLs = new List<string>(); // host side
        public static void Quit() { QuitRequested = true; Engine.Broadcast("OnApplicationQuit"); PlayerPrefs.Save(); }
        public static void OpenURL(string url) { OpenedURLs.Add(url); }

        public static void RegisterLogCallback(LogCallback handler) { registered = handler; }
        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type) {
            if (registered == null && logMessageReceived == null) return;
            stackTrace = stackTrace ?? StackTraceUtility.ExtractStackTrace();
            registered?.Invoke(condition, stackTrace, type);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void Reset() {
            loadedLevel = 0; QuitRequested = false; OpenedURLs.Clear();
            registered = null; logMessageReceived = null;
        }
    }
}
