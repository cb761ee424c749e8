/*
 * Forwards Unity's own log output into the custom logger. Start first fetches the logger instance
 * and only then registers Callback with Unity, so every message Unity reports afterwards arrives
 * with its text, stack trace and type. The text gets a "> " prefix and is logged at a matching
 * severity.
 */
using System;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Application.Logging;
using UnityEngine;
using LogType = UnityEngine.LogType;

namespace Assets.Scripts.Behaviours.Application {
    /// <summary>
    /// Used for logging. Creates a callback to get unity debug output
    /// and displayer it in the custom logger.
    /// </summary>
    [MonoDoc("Used for logging. Creates a callback to get unity debug output and displayer it in the custom logger.")]
    public class UnityDebugCatcher : MonoBehaviour {

        private LoggerSingleton logger;

        void Start() {
            logger = LoggerSingleton.GetInstance();
            UnityEngine.Application.RegisterLogCallback(Callback);
        }

        private void Callback(string condition, string stack, LogType logType) {
            string label = "> " + condition;

            // Errors and exceptions both map to ERROR. Any other log type, such as an assertion,
            // matches no case and is dropped without being logged.
            switch (logType) {
                case LogType.Error:
                    logger.Log(label, LogSeverity.ERROR, stack, 0);
                    break;
                case LogType.Warning:
                    logger.Log(label, LogSeverity.WARNING, stack, 0);
                    break;
                case LogType.Log:
                    logger.Log(label, LogSeverity.INFO, stack, 0);
                    break;
                case LogType.Exception:
                    logger.Log(label, LogSeverity.ERROR, stack, 0);
                    break;
            }
        }
    }
}
