/*
 * Plays a clip drawn at random from an EntityAudioGroup, with NonRepeatingRandom spacing out
 * repeats, through the global audio manager.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Other.CharacterUtils.EntityAudio
{
    public class GroupPlayer
    {
        private EntityAudioGroup group;
        private AudioClipManager manager;
        public GroupPlayer(EntityAudioGroup group)
        {
            this.group = group;
            // The manager is captured once at construction, so GlobalRequirements.Instance must
            // already exist when a GroupPlayer is made.
            manager = GlobalRequirements.Instance.AudioManager;

            random = new NonRepeatingRandom<AudioClip>(group.minBetweenRepeates, group.clips);
        }

        private NonRepeatingRandom<AudioClip> random;
        
        public void PlayOnce(GameObject bind)
        {
            AudioClip clip = random.GetRandom();

            manager.PlayClip3D(clip, group.clipGroupName, bind, group.settings, group.useSurrogate);
        }
    }
}
