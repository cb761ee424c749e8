namespace Assets.Scripts.Other.Utilities.Updates
{
    /// <summary>
    /// GAME_START is 0 and FRAME_UPDATE is 1.
    /// </summary>
    public enum UpdateEvent
    {
        GAME_START,
        /// <summary>
        /// Warning: Might be called many times per second
        /// </summary>
        FRAME_UPDATE
    }
}
