/*
 * Three play modes: controlled by script, after a number of seconds, or when a clip ends.
 */
namespace Assets.Scripts.Behaviours.GameAudio
{
    public enum PlayMode
    {
        SCRIPT_CONTROLLED,
        AFTER_X_SECONDS,
        WHEN_CLIP_ENDS
    }
}
