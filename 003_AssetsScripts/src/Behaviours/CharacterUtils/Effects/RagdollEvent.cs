using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Effects {
    /// <summary>
    /// A character was replaced by a ragdoll body. Raised with the old body as context
    /// </summary>
    public class RagdollEvent : GameEvent {
        public RagdollEvent(GameObject newBody) {
            NewBody = newBody;
        }

        public GameObject NewBody { get; private set; }
    }
}
