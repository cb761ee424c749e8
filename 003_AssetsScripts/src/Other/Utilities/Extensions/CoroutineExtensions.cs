/*
 * Runs a coroutine through a wrapper that handles CustomReturn values itself. When the routine
 * yields one, the wrapper waits frame by frame until IsDone is true. Any other yielded value goes
 * to Unity unchanged.
 */
using System.Collections;
using Assets.Scripts.Other.Coroutine.Returns;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities.Extensions
{
    public static class CoroutineExtensions
    {
        /// <summary>
        /// Starts a coroutine that may also yield the game's own returns (WaitForTrue, WaitForAnimation)
        /// </summary>
        public static UnityEngine.Coroutine StartCustomCoroutine(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutine(RunCustom(routine));
        }

        private static IEnumerator RunCustom(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                CustomReturn custom = routine.Current as CustomReturn;
                if (custom == null)
                {
                    yield return routine.Current;
                    continue;
                }

                // A return that is already done does not wait, so the routine continues in the
                // same frame. One that never completes stalls the routine for good.
                while (!custom.IsDone())
                {
                    yield return null;
                }
            }
        }
    }
}
