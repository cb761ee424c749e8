/*
 * Three cast phases: begin, continuous, and end.
 */
namespace Assets.Scripts.Other.Spells.AutoSpellCast
{
    public enum CastOption
    {
        CAST_BEGIN,
        CONTINUOUS_CAST,
        CAST_END
    }
}
