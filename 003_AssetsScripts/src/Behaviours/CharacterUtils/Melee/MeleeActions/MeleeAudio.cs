/*
 * Plays a random clip from RandomAudioClipPlayer each time a MeleeStrikeEvent is raised for this
 * gameObject, one clip per event.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee.MeleeActions
{
    /// <summary>
    /// Plays audio when something is struck
    /// </summary>
    [RequireComponent(typeof(MeleeCollider))]
    [MonoDoc("Plays audio when something is struck")]
    [RequireComponent(typeof(RandomAudioClipPlayer))]
    public class MeleeAudio : MonoBehaviour, EventListener<MeleeStrikeEvent>
    {
        private RandomAudioClipPlayer player;

        private void Start()
        {
            player = GetComponent<RandomAudioClipPlayer>();
            // Registration follows the lookup, so any strike handled here finds the player already
            // assigned.
            EventManager.RegisterListener(this, gameObject);
        }

        public void HandleEvent(MeleeStrikeEvent evt)
        {
            player.Play();
        }
    }
}
