using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.AI {

    /// <summary>
    /// A turret shoots its spells at the target through its SpellControlAI while its AI asks for it
    /// </summary>
    [RequireComponent(typeof(SpellControlAI))]
    [MonoDoc("Shoots the turret's spells at a target while its AI asks for it")]
    public class TurretAI : MonoBehaviour {

        public void BeginShooting(GameObject target) {
            GetComponent<SpellControlAI>().BeginCasting(target);
        }

        public void EndShooting() {
            GetComponent<SpellControlAI>().EndCasting();
        }
    }
}
