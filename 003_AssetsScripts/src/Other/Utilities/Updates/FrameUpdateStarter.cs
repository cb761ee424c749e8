/*
 * Gives objects that are not components a per-frame tick: one lazily made scene object keeps a
 * duplicate-free list of Updatable entries and, in Unity's Update, calls each with FRAME_UPDATE.
 * The loop walks a snapshot, so an entry added mid-tick first runs next frame, and one removed
 * mid-tick is still called if not yet reached.
 */
using System.Collections.Generic;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities.Updates
{
    /// <summary>
    /// Calls every registered Updatable once per frame, for objects that are not MonoBehaviours
    /// </summary>
    [MonoDoc("Calls every registered Updatable once per frame. Made on demand.")]
    public class FrameUpdateStarter : MonoBehaviour
    {
        private static FrameUpdateStarter instance;

        private readonly List<Updatable> updatables = new List<Updatable>();

        public static FrameUpdateStarter GetInstance()
        {
            // Unity's == is also true for a destroyed component, so a destroyed starter gets
            // replaced by a new object.
            if (instance == null)
            {
                instance = new GameObject("Frame Update Starter").AddComponent<FrameUpdateStarter>();
            }
            return instance;
        }

        public void AddUpdatable(Updatable updatable)
        {
            if (!updatables.Contains(updatable))
            {
                updatables.Add(updatable);
            }
        }

        public void RemoveUpdatable(Updatable updatable)
        {
            updatables.Remove(updatable);
        }

        private void Update()
        {
            // Copy, since updatables may add or remove themselves while updating
            foreach (Updatable updatable in updatables.ToArray())
            {
                updatable.Update(UpdateEvent.FRAME_UPDATE);
            }
        }
    }
}
