/*
 * Works like GameObjectPool, but each pooled instance comes from a prefab chosen from prefabs by
 * weight. The mix of prefabs is therefore fixed when Start fills the pool.
 */
using System;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Pools.Types
{
    class RandomGameObjectPool : ObjectPool<PoolableGameObject>
    {
		public PrefabEntry[] prefabs;

		private void Start()
		{
			SetupPool("Generic GameObject Pool", CreateInstance);
		}

		/// <summary>
		/// Called poolSize times by SetupPool, so one weighted draw is made per pooled object.
		/// </summary>
		private PoolableGameObject CreateInstance()
		{
			GameObject prefab = prefabs.Random(p => p.weight).prefab;
			return prefab.CreateInstance<PoolableGameObject>(inactive: true);
		}

		protected override GameObject LoadAsGameObject(PoolableGameObject obj)
		{
			return obj.gameObject;
		}
	}

	[Serializable]
	class PrefabEntry
	{
		public GameObject prefab;
		/// <summary>
		/// Value handed to the Random extension as this entry's weight; it defaults to 1.
		/// </summary>
		public int weight = 1;
	}
}
