/*
 * Chooses whether spell velocity comes from the current spell properties or from a static value.
 */
namespace Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes
{
    public enum SpellVelocitySource
    {
        CURRENT_SPELL_PROPERTIES,
        STATIC_VALUE,
    }
}
