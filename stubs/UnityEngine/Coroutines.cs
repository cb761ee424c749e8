// Stand-in for Unity (UnityEngine): Coroutine handle and the yield instructions the engine loop understands
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int frame, phase, fixedStep;
        internal double until;
        internal Coroutine child;
        internal Coroutine() { }
    }

    internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Child }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
