namespace Assets.Scripts.Serializable.NPC
{
    /// <summary>
    /// which main ai type should the npc use
    /// </summary>
    public enum AITypeName
    {
        /// <summary>
        /// DO_NOTHING is 0, so an unset field leaves the npc at DO_NOTHING.
        /// </summary>
        DO_NOTHING,
        DIRECT_AIM,
        PREDICTIVE_AIM,
        THROW,
        AIM_BETWEEN
    }
}
