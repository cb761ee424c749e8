/*
 * An observer contract that is handed a Line through UpdateLog.
 */
namespace Assets.Scripts.Other.Application.Logging
{
    public interface LoggerObserver
    {
        void UpdateLog(Line line);
    }
}
