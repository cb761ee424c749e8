/*
 * Pools Entity instances created inactive from one prefab, and resets each loaded entity's local
 * position to zero before returning its baseObject.
 */
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Pools.Types
{
    public class EntityPool : ObjectPool<Entity>
	{
		public GameObject prefab;

		private void Start()
		{
			SetupPool("Entity Pool", () => prefab.CreateInstance<Entity>(inactive: true));
		}

		protected override GameObject LoadAsGameObject(Entity obj)
		{
			obj.transform.localPosition = Vector3.zero;
			return obj.baseObject;
		}
    }
}
