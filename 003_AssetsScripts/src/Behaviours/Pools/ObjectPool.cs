/*
 * Typed base for pools configured in the inspector. A subclass calls SetupPool, which builds a
 * Pool<T> and fills it with poolSize objects from the factory it is given. Load then takes an
 * object from LoadActiveObject and lets the subclass turn it into a GameObject.
 */
using System;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Pools
{
    public abstract class ObjectPool<T> : GenericObjectPool where T: Poolable
	{
		[SerializeField]
		private int poolSize = 0;

		[SerializeField]
		private float updateTime = 0.5f;
		
		private Pool<T> pool = null;

		protected void SetupPool(string poolName, Func<T> InstantiateObject)
		{
			pool = new Pool<T>(updateTime, changeTiming: true, name: poolName + " - " + name);

			for (int i = 0; i < poolSize; i++)
			{
				pool.AddObject(InstantiateObject());
			}
		}

		protected abstract GameObject LoadAsGameObject(T obj);
		
		/// <summary>
		/// Relies on SetupPool having already created the pool, which subclasses do in Start.
		/// </summary>
		public override GameObject Load()
		{
			T obj = pool.LoadActiveObject();
			return LoadAsGameObject(obj);
		}

    }
}
