namespace Assets.Scripts.Other.Application.Logging
{
    /// <summary>
    /// INFO 0, WARNING 1, ERROR 2, NOT_SHOWN 3 by declaration order.
    /// </summary>
    public enum LogSeverity
    {
        INFO, WARNING, ERROR,
        /// <summary>
        /// Use to turn off messages
        /// </summary>
        NOT_SHOWN
    }
}
