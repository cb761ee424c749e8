/*
 * Starts each given coroutine on one shared GameObject that is created on first use, so the
 * routine does not depend on its caller staying enabled or alive.
 */
using System.Collections;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities
{
    [MonoDoc("Runs coroutines for objects that are not MonoBehaviours, or that may be disabled or destroyed before the coroutine ends. Made on demand.")]
    public class CoroutineCreator : MonoBehaviour
    {
        private static CoroutineCreator instance;

        public static void CreateCoroutine(IEnumerator routine)
        {
            // Unity's overloaded null check also treats a destroyed host as null, so a new one is
            // made.
            if (instance == null)
            {
                instance = new GameObject("Coroutine Creator").AddComponent<CoroutineCreator>();
            }
            instance.StartCoroutine(routine);
        }
    }
}
