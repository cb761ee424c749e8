namespace Assets.Scripts.Behaviours.Entities
{
    /// <summary>
    /// ALLOW_ALL_BUT_SELECTED is 0, so it is the default for an unset field.
    /// </summary>
    public enum FilterMode
    {
        /// <summary>
        /// Will allow all names but the selected ones
        /// </summary>
        ALLOW_ALL_BUT_SELECTED,
        /// <summary>
        /// Will only allow selected names for execution
        /// </summary>
        ONLY_ALLOW_SELECTED
    }
}
