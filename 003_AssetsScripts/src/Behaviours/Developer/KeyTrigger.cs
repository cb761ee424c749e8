/*
 * Invokes the configured UnityEvent whenever the chosen key is pressed. Start checks once whether
 * to stay enabled: only in developer mode, unless enableForPlayers is set.
 */
using Assets.Scripts.Other.Application;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Developer {
    public class KeyTrigger : MonoBehaviour {

        public UnityEvent events;
        public KeyCode key;
        public bool enableForPlayers;

        private void Start() {
            enabled = enableForPlayers || Config.GetBool("application/developer_mode");
        }

        private void Update() {
            if (Input.GetKeyDown(key)) {
                events.Invoke();
            }
        }
    }
}
