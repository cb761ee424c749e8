/*
 * Non-generic base so callers can fetch a pooled GameObject without knowing the pooled type.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.Pools
{
    public abstract class GenericObjectPool : MonoBehaviour
	{
		public abstract GameObject Load();
	}
}
