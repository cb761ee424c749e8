// Stand-in for Unity (UnityEngine): Animator (parameters and a current state per layer; no animation is played)
using System.Collections.Generic;

namespace UnityEngine {
    public struct AnimatorStateInfo {
        public int nameHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour {
        public float speed = 1f;
        // Host side: the layer names of the controller (Unity's first layer is "Base Layer").
        public string[] layerNames = { "Base Layer" };

        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<int, State> states = new Dictionary<int, State>();

        class State { public int hash, shortHash; public float start, startNorm, length; }

        public string GetLayerName(int layerIndex) { return layerIndex >= 0 && layerIndex < layerNames.Length ? layerNames[layerIndex] : ""; }

        /// <summary>
        /// Any name is stored here; Unity warns when the controller has no such parameter.
        /// </summary>
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) ? v : triggers.Contains(name); }
        /// <summary>
        /// Triggers stay set for good here, while Unity clears one when a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        // Host side: whether a trigger is set.
        public bool IsTriggerSet(string name) { return triggers.Contains(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            if (layer < 0) layer = 0;
            State cur;
            float length = states.TryGetValue(layer, out cur) && cur.shortHash == StringToHash(stateName) ? cur.length : 1f;
            SetCurrentState(layer, stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime, length);
        }

        // Host side: put a layer in a state; normalizedTime then runs with game time, speed and the state's length (seconds).
        public void SetCurrentState(int layer, string stateName, float normalizedTime = 0f, float length = 1f) {
            states[layer] = new State {
                hash = StringToHash(GetLayerName(layer) + "." + stateName), shortHash = StringToHash(stateName),
                start = Time.time, startNorm = normalizedTime, length = length
            };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            State s;
            if (!states.TryGetValue(layerIndex, out s)) return new AnimatorStateInfo();
            float n = s.startNorm + (s.length > 0f ? (Time.time - s.start) * speed / s.length : 0f);
            return new AnimatorStateInfo { nameHash = s.hash, normalizedTime = n };
        }

        static readonly uint[] crcTable = MakeTable();
        static uint[] MakeTable() {
            var t = new uint[256];
            for (uint i = 0; i < 256; i++) { uint c = i; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[i] = c; }
            return t;
        }
        public static int StringToHash(string name) {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? "")) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            return (int)(c ^ 0xFFFFFFFFu);
        }
    }
}
