/*
 * Names seven audio groups; values follow declaration order, so inserting or reordering members
 * changes their numbers.
 */
namespace Assets.Scripts.Behaviours.GameAudio
{
    public enum AudioGroupName
    {
        SPELLS,
        CHARACTER_STEPS,
        GUI,
        OTHER,
        MUSIC,
        ENVIRONMENT,
        CHARACTER_ACTIONS
    }
}
