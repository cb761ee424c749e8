/*
 * Spawns prefab through TNManager at this object's position and rotation as soon as it wakes.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player {

    [MonoDoc("Loaded a player character into the scene")]
    public class PlayerLoader : MonoBehaviour {

        public GameObject prefab;

        private void Awake() {
            TNManager.Create(prefab,transform.position,transform.rotation,false);
        }
    }
}
