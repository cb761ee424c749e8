namespace Assets.Scripts.Behaviours.Interaction.Logic
{
    /// <summary>
    /// SET is 0, so an uninitialised field means an exact loop count.
    /// </summary>
    public enum LoopCount
    {
        /// <summary>
        /// Exact amount of loops
        /// </summary>
        SET,
        /// <summary>
        /// Random amount of loops
        /// </summary>
        RANDOM
    }
}
