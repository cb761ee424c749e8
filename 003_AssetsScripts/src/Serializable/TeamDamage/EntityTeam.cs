/*
 * Three teams, player, AI enemy and environment, which EntityFilter writes as ints.
 */
namespace Assets.Scripts.Serializable.TeamDamage
{
    public enum EntityTeam
    {
        PLAYER,
        AI_ENEMY,
        ENVIRONMENT,
    }
}
