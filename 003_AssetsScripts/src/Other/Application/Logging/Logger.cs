/*
 * Static front for logging: every overload ends in Log, which forwards the text, severity and
 * trace flag to the LoggerSingleton fetched when the class is initialised. Observer registration
 * and grouping calls are passed straight through.
 */
namespace Assets.Scripts.Other.Application.Logging
{
    public static class Logger
    {
        private static LoggerSingleton loggerSingleton = LoggerSingleton.GetInstance();

        public static void Info(object msg, bool includeTrace)
        {
            Log(msg, LogSeverity.INFO, includeTrace);
        }

        public static void Warning(object msg, bool includeTrace)
        {
            Log(msg, LogSeverity.WARNING, includeTrace);
        }

        public static void Error(object msg, bool includeTrace)
        {
            Log(msg, LogSeverity.ERROR, includeTrace);
        }

        /// <summary>
        /// The overloads without a flag always ask for a stack trace.
        /// </summary>
        public static void Info(object msg)
        {
            Log(msg, LogSeverity.INFO, true);
        }

        public static void Warning(object msg)
        {
            Log(msg, LogSeverity.WARNING, true);
        }

        public static void Error(object msg)
        {
            Log(msg, LogSeverity.ERROR, true);
        }

        public static void Log(object msg, LogSeverity severity, bool includeTrace)
        {
            // A null message is logged as the text "null"; anything else goes through its
            // ToString.
            loggerSingleton.Log((msg ?? "null").ToString(), severity, includeTrace);
        }

        public static void AddObserver(LoggerObserver observer)
        {
            loggerSingleton.AddObserver(observer);
        }

        public static void RemoveObserver(LoggerObserver observer)
        {
            loggerSingleton.RemoveObserver(observer);
        }

        public static void BeginGroup()
        {
            loggerSingleton.BeginGroup();
        }

        public static void EndGroup()
        {
            loggerSingleton.EndGroup();
        }
    }
}
