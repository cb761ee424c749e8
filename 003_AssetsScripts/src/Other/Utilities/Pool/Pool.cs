using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Other.Utilities.Updates;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Other.Utilities.Pool
{
    /// <summary>
    /// A fixed set of pre-made objects. Loading hands out a free one; every updateTime seconds the objects
    /// in use that are no longer active are taken back.
    /// </summary>
    public class Pool<T> : Updatable, IEnumerable<T> where T : Poolable
    {
        private readonly List<T> all = new List<T>();
        private readonly List<T> free = new List<T>();
        /// <summary>
        /// Objects handed out, oldest first
        /// </summary>
        private readonly List<T> inUse = new List<T>();
        /// <summary>
        /// Objects handed out by LoadInactiveObject that their caller has not activated yet; not taken back
        /// </summary>
        private readonly HashSet<T> notActivated = new HashSet<T>();

        private readonly float updateTime;
        private readonly bool changeTiming;
        private readonly string name;
        private float sinceUpdate;

        /// <param name="changeTiming">When the pool runs dry, look for objects to take back at once instead of waiting for the next update</param>
        /// <param name="name">Used in log messages</param>
        public Pool(float updateTime, bool changeTiming, string name)
        {
            this.updateTime = updateTime;
            this.changeTiming = changeTiming;
            this.name = name;
            // The pool registers itself for frame updates here, and only Destroy unregisters it.
            FrameUpdateStarter.GetInstance().AddUpdatable(this);
        }

        /// <summary>
        /// Adds an object to the pool, deactivated and free
        /// </summary>
        public void AddObject(T obj)
        {
            // Objects enter the pool deactivated, so a free object is never active.
            obj.Deactivate();
            all.Add(obj);
            free.Add(obj);
        }

        public T LoadActiveObject()
        {
            T obj = Take();
            obj.Activate();
            return obj;
        }

        public T LoadActiveObject(Vector3 position, Vector3 direction)
        {
            T obj = LoadInactiveObject(position, direction);
            ActivateObject(obj);
            return obj;
        }

        /// <summary>
        /// Hands out a placed object without activating it, see ActivateObject
        /// </summary>
        public T LoadInactiveObject(Vector3 position, Vector3 direction)
        {
            T obj = Take();
            Transform transform = obj.GetTransform();
            // An object without a Transform is handed out but not placed.
            if (transform != null)
            {
                transform.position = position;
                // A zero direction keeps the current facing; only a non-zero one sets forward.
                if (direction != Vector3.zero)
                {
                    transform.forward = direction;
                }
            }
            // Until ActivateObject runs, the object is in use but inactive. This mark keeps
            // TakeBackInactive from reclaiming it in between.
            notActivated.Add(obj);
            return obj;
        }

        public void ActivateObject(T obj)
        {
            notActivated.Remove(obj);
            obj.Activate();
        }

        /// <summary>
        /// Stops updating and destroys the pooled objects' GameObjects
        /// </summary>
        public void Destroy()
        {
            FrameUpdateStarter.GetInstance().RemoveUpdatable(this);
            foreach (T obj in all)
            {
                Transform transform = obj.GetTransform();
                if (transform != null)
                {
                    Object.Destroy(transform.gameObject);
                }
            }
            all.Clear();
            free.Clear();
            inUse.Clear();
        }

        public void Update(UpdateEvent updateEvent)
        {
            sinceUpdate += Time.deltaTime;
            if (sinceUpdate < updateTime)
            {
                return;
            }
            // Resetting to 0 drops any overshoot past updateTime, so checks run at least
            // updateTime apart.
            sinceUpdate = 0;
            TakeBackInactive();
        }

        /// <summary>
        /// How many objects a caster needs: quantity objects each cast, living lifetime seconds, cast every timeBetweenCasts seconds
        /// </summary>
        public static int RecomendPoolSize(int quantity, float timeBetweenCasts, float lifetime)
        {
            // Example: quantity 3, a cast every 0.5 s and a lifetime of 1.2 s give Ceil(2.4) = 3
            // casts alive. One more cast of headroom makes 3 * 4 = 12.
            float castsAlive = timeBetweenCasts > 0 ? Mathf.Ceil(lifetime / timeBetweenCasts) : 1;
            // A NaN or non-positive ratio counts as one cast, and more than 50 is capped. A
            // quantity below 1 counts as 1, so the result is between 2 and quantity * 51.
            castsAlive = Mathf.Clamp(float.IsNaN(castsAlive) ? 1 : castsAlive, 1, 50);
            return Mathf.Max(1, quantity) * ((int) castsAlive + 1);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return all.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void TakeBackInactive()
        {
            // This iterates a copy because matching objects are removed from inUse inside the
            // loop.
            foreach (T obj in inUse.ToArray())
            {
                if (!obj.IsActive() && !notActivated.Contains(obj))
                {
                    obj.Deactivate();
                    inUse.Remove(obj);
                    free.Add(obj);
                }
            }
        }

        /// <summary>
        /// A free object, or else the oldest one in use
        /// </summary>
        private T Take()
        {
            // With changeTiming, a dry pool reclaims at once rather than waiting for the next
            // timed check.
            if (free.Count == 0 && changeTiming)
            {
                TakeBackInactive();
            }

            T obj;
            if (free.Count > 0)
            {
                obj = free[0];
                free.RemoveAt(0);
            }
            else if (inUse.Count > 0)
            {
                // The oldest object is reused even if it is still active, and it is deactivated
                // before going out again.
                Logger.Warning(name + ": no free object, reusing the oldest one", false);
                obj = inUse[0];
                inUse.RemoveAt(0);
                obj.Deactivate();
            }
            else
            {
                // This is reached when no object was ever added, or after Destroy cleared the
                // lists.
                throw new System.InvalidOperationException(name + ": the pool has no objects");
            }

            // A reused object may still carry the not-activated mark; clearing it lets
            // TakeBackInactive reclaim it normally.
            notActivated.Remove(obj);
            // Appending keeps inUse ordered oldest first, which the reuse branch above relies on.
            inUse.Add(obj);
            return obj;
        }
    }
}
