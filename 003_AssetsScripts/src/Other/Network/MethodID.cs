/*
 * Holds integer IDs for networked calls, counting down from 254 for lerp sync to 248 for melee
 * attack; each of the seven IDs is distinct.
 */
namespace Assets.Scripts.Other.Network
{
    public static class MethodID
    {
        public const int LERP_SYNC = 254;

        public const int SPELL_CAST_START = 253;
        public const int SPELL_CAST_END = 252;
        public const int SPELL_SELECT = 251;

        public const int LOAD_SPELLS = 250;
        public const int ENTITY_DAMAGE = 249;
        public const int MELEE_ATTACK = 248;
    }
}
