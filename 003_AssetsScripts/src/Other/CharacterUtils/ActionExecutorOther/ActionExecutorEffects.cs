/*
 * Two effect kinds, audio and particles, with enum values 0 and 1.
 */
namespace Assets.Scripts.Other.CharacterUtils.ActionExecutorOther
{
    public enum ActionExecutorEffects
    {
        AUDIO,
        PARTICLES,
    }
}
