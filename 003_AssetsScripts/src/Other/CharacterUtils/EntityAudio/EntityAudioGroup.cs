/*
 * Inspector-editable settings for one entity's set of audio clips, read by GroupPlayer: the clips
 * to draw from, how many other picks must come before a clip repeats, the playback settings, and
 * the surrogate flag passed to the audio manager.
 */
using System;
using Assets.Scripts.Behaviours.GameAudio;
using UnityEngine;

namespace Assets.Scripts.Other.CharacterUtils.EntityAudio
{
    [Serializable]
    public class EntityAudioGroup
    {
        [Tooltip("Global audio group name")] public AudioGroupName clipGroupName;

        [Tooltip("Specific audio group for this entity")] public EntityAudioGroupName groupName;

        [Tooltip("When playing a random clip, this many must be played before a clip is played again")] 
        public int minBetweenRepeates;

        public AudioClip[] clips;

        public AProps settings;

        [Tooltip("Attack the AudioSource to a surrogate GameObject, allowing audio to keep playing even after the original GameObject is destroyed")] 
        public bool useSurrogate;
    }
}
