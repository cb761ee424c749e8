namespace TNet
{
    /// <summary>
    /// It's useful to know with whom you should be talking to.
    /// </summary>

    public enum Target
    {
        /// <summary>
        /// All is 0 and the default; members number in declaration order.
        /// </summary>
        All,
        AllSaved,
        Others,
        OthersSaved,
        Host,
        Broadcast
    }
}
