/*
 * Game event carrying both the character that used an object and the object it used; the character
 * is also passed to the GameEvent base constructor.
 */
using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.ObjectUsage.Events
{
    /// <summary>
    /// Event that a object is used
    /// </summary>
    public class UseObject : GameEvent
    {
        public UseObject(GameObject character, GameObject target) : base(character)
        {
            Character = character;
            Target = target;
        }

        public GameObject Target { get; private set; }
        public GameObject Character { get; private set; }
    }
}
