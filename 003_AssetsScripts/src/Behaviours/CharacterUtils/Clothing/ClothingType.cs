/*
 * Names five clothing kinds as plain enum values, numbered zero to four in declaration order.
 */
namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing
{
    public enum ClothingType
    {
        SOCKS,
        HAT,
        TIE,
        MANE,
        TAIL,
    }
}
