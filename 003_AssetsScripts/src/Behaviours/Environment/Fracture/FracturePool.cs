/*
 * Keeps a fixed set of prefab instances that carry FracturedObject and hands one out for each
 * FractureAt call. Start fills the pool with poolSize instances, so FractureAt must not run before
 * Start. Each handed-out object is posed and pushed with ApplyForce, and a coroutine on this pool
 * tells it to Hide after hideTime seconds.
 */
using System.Collections;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment.Fracture
{
    public class FracturePool : MonoBehaviour
    {
        public GameObject prefab;
        public float updateTime;

        public int poolSize;

        [Space(10)]
        public float hideTime;

        private Pool<FracturedObject> pool;

        private void Start()
        {
            pool = new Pool<FracturedObject>(updateTime, true, "Fracture Pool - " + name);

            for (var i = 0; i < poolSize; i++)
                pool.AddObject(prefab.CreateInstance<FracturedObject>(true));
        }

        public void FractureAt(Vector3 position, Quaternion rotation, Vector3 forcePoint, Vector3 force)
        {
            var obj = pool.LoadActiveObject();
            obj.GetTransform().position = position;
            obj.GetTransform().rotation = rotation;
            obj.ApplyForce(forcePoint, force);

            StartCoroutine(HideFractured(obj));
        }

        private IEnumerator HideFractured(FracturedObject fractured)
        {
            // The wait runs on the pool's coroutine, so deactivating or destroying the pool's
            // GameObject stops any pending hides.
            yield return new WaitForSeconds(hideTime);
            fractured.Hide();
        }
    }
}
