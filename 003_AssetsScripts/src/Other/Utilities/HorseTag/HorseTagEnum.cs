/*
 * Lists eleven tag names as enum members; the first six match Unity's built-in tag names.
 */
namespace Assets.Scripts.Other.Utilities.HorseTag
{
    public enum HorseTagEnum
    {
        Respawn,
        Finish,
        EditorOnly,
        MainCamera,
        Player,
        GameController,
        Walkable,
        FxTemporaire,
        TELEKINETIC,
        NEVER_STRIKE,
        DEVELOPER_TARGET_LOCK
    }
}
