using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using Assets.Scripts.Other.Player;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player {

    [SetActiveWhenTheirs(false)]
    [MonoDoc("Triggers an event when the player is loaded into the scene")]
    public class PlayerLoadedEventCaller : MonoBehaviour {

        private void Awake() {
            // Before any Start: a copy of another machine's player keeps only the scripts marked to stay on
            SetActiveWhenTheirsAttribute.Apply(gameObject);
        }

        private void Start() {
            // Player is set before the event fires, so listeners can already read
            // GlobalRequirements.Instance.Player.
            GlobalRequirements.Instance.Player = gameObject;
            EventManager.Trigger(new PlayerLoaded(gameObject));
        }
    }
}
