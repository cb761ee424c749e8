// Stand-in for Unity (UnityEngine): Input answering from state the host sets (Input.SetAxis/SetButton/SetKey are host-side)
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Input {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        // host side
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetButton(string buttonName, bool pressed) { Set("b:" + buttonName, pressed); }
        public static void SetKey(KeyCode key, bool pressed) { Set("k:" + key, pressed); }
        static void Set(string id, bool pressed) {
            if (pressed && held.Add(id)) { down.Add(id); up.Remove(id); }
            else if (!pressed && held.Remove(id)) { up.Add(id); down.Remove(id); }
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { axes.Clear(); held.Clear(); EndFrame(); mousePosition = Vector3.zero; }

        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// A button name that was never set reads as not held here, where Unity throws for an
        /// undefined button.
        /// </summary>
        public static bool GetButton(string buttonName) { return held.Contains("b:" + buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains("b:" + buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains("b:" + buttonName); }
        public static bool GetKey(KeyCode key) { return held.Contains("k:" + key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains("k:" + key); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

        // Unity key names: "0".."9" for the digit row, "[2]" for keypad keys, lower-case letters
        static KeyCode KeyFromName(string name) {
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) {
                string s = k.ToString();
                if (s.StartsWith("Alpha")) s = s.Substring(5);
                else if (s.StartsWith("Keypad")) s = "[" + s.Substring(6) + "]";
                if (string.Equals(s, name, StringComparison.OrdinalIgnoreCase)) return k;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }

    public enum KeyCode {
        None = 0,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        L = 108,
        Keypad2 = 258, Keypad3 = 259
    }
}
