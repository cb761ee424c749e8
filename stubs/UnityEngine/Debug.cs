// Stand-in for Unity (UnityEngine): Debug logging to the console and Application's log callbacks; Gizmos; StackTraceUtility
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public sealed class Debug {
        public static bool WriteToConsole = true; // host side
        public static int BreakCount;              // host side: Debug.Break calls

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        internal static void Exception(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, StackTraceUtility.Format(new System.Diagnostics.StackTrace(e, true))); }
        /// <summary>
        /// Only counts the call for the host, whereas Unity pauses the editor's play mode.
        /// </summary>
        public static void Break() { BreakCount++; }
        /// <summary>
        /// These draw nothing here, whereas Unity draws the line or ray in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(object message, LogType type, string stack = null) {
            string text = message == null ? "Null" : message.ToString();
            if (WriteToConsole) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text + (type == LogType.Exception ? "\n" + stack : ""));
            Application.CallLogCallbacks(text, stack, type);
        }
    }

    // Editor-only drawing: nothing is drawn outside the editor.
    public sealed class Gizmos {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // Unity's format, a frame a line: "Namespace.Type:Method(ParamType, ...) (at path/in/project/File.cs:line)"; the engine's
    // own frames name no file. The project folder is the one this stand-in is built in (two up from this file).
    public sealed class StackTraceUtility {
        static readonly string project = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Source()), "..", "..")) + Path.DirectorySeparatorChar;
        static string Source([CallerFilePath] string file = "") { return file; }

        public static string ExtractStackTrace() { return Format(new System.Diagnostics.StackTrace(1, true)); }

        internal static string Format(System.Diagnostics.StackTrace trace) {
            string lines = "";
            foreach (var frame in trace.GetFrames()) {
                var method = frame.GetMethod();
                var type = method == null ? null : method.DeclaringType;
                if (type == null) continue;
                string file = type.Assembly == typeof(Debug).Assembly ? null : frame.GetFileName();
                lines += (type.Namespace == null ? "" : type.Namespace + ".") + type.Name + ":" + method.Name
                    + "(" + string.Join(", ", Array.ConvertAll(method.GetParameters(), p => p.ParameterType.Name)) + ")";
                if (file != null) lines += " (at " + (file.StartsWith(project) ? file.Substring(project.Length) : file).Replace('\\', '/') + ":" + frame.GetFileLineNumber() + ")";
                lines += "\n";
            }
            return lines;
        }
    }
}
