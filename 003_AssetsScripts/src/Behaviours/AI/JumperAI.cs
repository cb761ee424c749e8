using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.CharacterUtils;
using UnityEngine;

namespace Assets.Scripts.Behaviours.AI {

    /// <summary>
    /// The jump of an NPC that tackles: its AI sets the jump's motion and enqueues it on the ActionExecutor
    /// </summary>
    [RequireComponent(typeof(ActionExecutor))]
    [MonoDoc("Performs an NPC's jump action on its ActionExecutor when its AI asks for it")]
    public class JumperAI : MonoBehaviour {

        public ActionProperties action;

        [Tooltip("How long the jump may wait in the action queue")]
        public float actionTimeout = .25f;

        public void EnqueueJump() {
            GetComponent<ActionExecutor>().EnqueueAction(action, false, actionTimeout);
        }
    }
}
