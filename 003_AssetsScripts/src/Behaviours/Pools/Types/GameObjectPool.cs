/*
 * Pools inactive instances of a single prefab that carries PoolableGameObject. The pool is built
 * once in Start, and Load returns the component's own GameObject.
 */
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Pools.Types
{
    public class GameObjectPool : ObjectPool<PoolableGameObject>
	{
		public GameObject prefab;

		private void Start()
		{
			SetupPool("Generic GameObject Pool", () => prefab.CreateInstance<PoolableGameObject>(inactive: true));
		}

		protected override GameObject LoadAsGameObject(PoolableGameObject obj)
		{
			return obj.gameObject;
		}
	}
}
