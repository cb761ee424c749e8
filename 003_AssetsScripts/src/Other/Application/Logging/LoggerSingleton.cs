using System.Collections.Generic;

namespace Assets.Scripts.Other.Application.Logging
{
    /// <summary>
    /// Keeps every logged line and tells the observers (e.g. an in-game console) about each new one
    /// </summary>
    public class LoggerSingleton
    {
        private static LoggerSingleton instance;

        private readonly List<Line> lines = new List<Line>();
        private readonly List<LoggerObserver> observers = new List<LoggerObserver>();
        private int groupDepth;

        /// <summary>
        /// True while a line is written to Unity's log, so that Unity's echo of it is not logged a second time
        /// </summary>
        private bool writingToFile;

        public static LoggerSingleton GetInstance()
        {
            return instance ?? (instance = new LoggerSingleton());
        }

        public void Log(string msg, LogSeverity severity, bool includeTrace)
        {
            Line line = new Line(new string(' ', groupDepth * 2) + msg, severity, includeTrace);
            AddLine(line);

            writingToFile = true;
            try
            {
                line.LogToFile();
            }
            finally
            {
                writingToFile = false;
            }
        }

        /// <summary>
        /// Logs a line caught from Unity's own log. It is never written back to Unity's log.
        /// </summary>
        public void Log(string msg, LogSeverity severity, string stackTrace, int removePrepending)
        {
            if (writingToFile)
            {
                return;
            }

            AddLine(new Line(msg, severity, stackTrace, removePrepending));
        }

        public void AddObserver(LoggerObserver observer)
        {
            if (!observers.Contains(observer))
            {
                observers.Add(observer);
            }
        }

        public void RemoveObserver(LoggerObserver observer)
        {
            observers.Remove(observer);
        }

        public void BeginGroup()
        {
            groupDepth++;
        }

        public void EndGroup()
        {
            if (groupDepth > 0)
            {
                groupDepth--;
            }
        }

        private void AddLine(Line line)
        {
            lines.Add(line);

            foreach (LoggerObserver observer in observers.ToArray())
            {
                observer.UpdateLog(line);
            }
        }
    }
}
