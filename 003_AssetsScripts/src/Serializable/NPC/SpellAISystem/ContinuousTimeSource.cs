/*
 * Three sources for a continuous time: a subclass AI, spell properties, or a set value.
 */
namespace Assets.Scripts.Serializable.NPC.SpellAISystem
{
    public enum ContinuousTimeSource
    {
        SUBCLASS_AI,
        SPELL_PROPERTIES,
        SET_VALUE,
    }
}
