using System;
using UnityEngine;

namespace Assets.Scripts.Other.Network.Activation
{
    /// <summary>
    /// Marks whether a component stays enabled on a copy of a networked object that belongs to another machine
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class SetActiveWhenTheirsAttribute : Attribute
    {
        public SetActiveWhenTheirsAttribute(bool active)
        {
            Active = active;
        }

        public bool Active { get; private set; }

        /// <summary>
        /// On a networked object that is not this machine's, enables or disables each marked component of it and its children as marked
        /// </summary>
        public static void Apply(GameObject gameObject)
        {
            TNObject tno = gameObject.GetComponent<TNObject>();

            if (tno == null || tno.isMine)
            {
                return;
            }

            foreach (MonoBehaviour script in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                var attribute = (SetActiveWhenTheirsAttribute) GetCustomAttribute(script.GetType(), typeof(SetActiveWhenTheirsAttribute), true);

                if (attribute != null)
                {
                    script.enabled = attribute.Active;
                }
            }
        }
    }
}
