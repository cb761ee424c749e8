/*
 * Three creature kinds, cat, fish and worm, with default values 0 to 2.
 */
namespace Assets.Scripts.Behaviours.Examples
{
    public enum Creature
    {
        CAT,
        FISH,
        WORM
    }
}
