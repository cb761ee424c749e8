using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
    /// <summary>
    /// Used to communicate motion info between scripts
    /// </summary>
    [MonoDoc("Used to communicate motion info between scripts")]
    [NearObsolete("There must be a better way to do this...")]
    public class MotionInfo : MonoBehaviour
    {
		/// <summary>
		/// True when the character is moving
		/// </summary>
        public bool InMotion { get; set; }
    }
}
