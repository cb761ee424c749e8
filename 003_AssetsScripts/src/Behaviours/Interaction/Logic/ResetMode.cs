namespace Assets.Scripts.Behaviours.Interaction.Logic
{
    /// <summary>
    /// NEVER_SEND_AGAIN is 0, so an unset field defaults to sending each value only once.
    /// </summary>
    public enum ResetMode
    {
        /// <summary>
        /// A sent value will only ever be send once
        /// </summary>
        NEVER_SEND_AGAIN,
        /// <summary>
        /// A sent value will always be send once after buffer is empty
        /// </summary>
        RESET_TO_ZERO,
        /// <summary>
        /// A sent value will always be send always
        /// </summary>
        SEND_EVERY_TIME
    }
}
