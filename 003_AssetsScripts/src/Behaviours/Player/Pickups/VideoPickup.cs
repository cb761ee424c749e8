/*
 * When triggered, hands folderPath and framerate to the assigned VideoPlayer. It requires a
 * MeshRenderer and a UseableObject on the same object.
 */
using Assets.Scripts.Behaviours.Interaction.ObjectUsage;
using Assets.Scripts.Behaviours.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Pickups {

    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(UseableObject))]
    public class VideoPickup : MonoBehaviour {

        public string folderPath;
        public VideoPlayer player;
        public int framerate = 30;

        public void Trigger() {
            player.PlayVideo(folderPath,framerate);
        }
    }
}
