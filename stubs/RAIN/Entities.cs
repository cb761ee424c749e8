// Stand-in for RAIN (AI middleware): RAIN.Entities - an EntityRig marks a GameObject (its Entity's Form) as something the AI can perceive.
using System;
using UnityEngine;

namespace RAIN.Entities {
    [Serializable]
    public class Entity {
        public GameObject Form;
    }

    public class EntityRig : MonoBehaviour {
        public Entity Entity = new Entity();

        private void Awake() { if (Entity.Form == null) Entity.Form = gameObject; }
    }
}
