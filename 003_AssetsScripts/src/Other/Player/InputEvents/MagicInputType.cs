/*
 * Input phases for magic: pressed down, held, and released.
 */
namespace Assets.Scripts.Other.Player.InputEvents
{
    public enum MagicInputType
    {
        DOWN,
        HOLD,
        UP
    }
}
