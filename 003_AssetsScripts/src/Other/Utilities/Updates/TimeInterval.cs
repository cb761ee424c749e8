/*
 * Six interval choices, from a tenth of a second up to ten seconds.
 */
namespace Assets.Scripts.Other.Utilities.Updates
{
    public enum TimeInterval
    {
        TENTH_OF_SECOND, FIFTH_OF_SECOND, ONE_SECOND, TWO_SECONDS, FIVE_SECONDS, TEN_SECONDS
    }
}
