/*
 * Three conditions: the target is within range, the target is not moving, and the target can be
 * seen.
 */
namespace Assets.Scripts.Serializable.NPC.SpellAISystem
{
    public enum ConditionName
    {
        TARGET_WITHIN_RANGE,
        TARGET_NOT_MOVING,
        CAN_SEE_TARGET,
    }
}
