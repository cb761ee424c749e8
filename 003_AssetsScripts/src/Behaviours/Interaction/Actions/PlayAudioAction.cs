/*
 * Plays one clip through the global audio manager when triggered. With optionalPositionBind set,
 * the clip plays in 3D bound to that object, and the surrogate flag is passed through; otherwise
 * it plays in 2D.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.GameAudio;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class PlayAudioAction : InteractionEvent
    {
        public AudioClip clip;

        public AudioGroupName group;

        public AProps settings;

        public GameObject optionalPositionBind;

        public bool useBindSurrogate;
        
        public void Trigger()
        {
            InvokeEvent(() =>
            {
                // Fetched each time the action runs rather than cached.
                AudioClipManager manager = GlobalRequirements.Instance.AudioManager;
                if (optionalPositionBind != null)
                {
                    manager.PlayClip3D(clip, group, optionalPositionBind, settings, useBindSurrogate);
                }
                else
                {
                    manager.PlayClip2D(clip, group, settings);
                }
            });
        }
    }
}
