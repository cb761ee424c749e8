/*
 * Maps INFO, WARNING and ERROR to fixed colours with components in 0..1.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Application.Logging
{
    public static class LogSeverityExtensions
    {
        public static Color GetColor(this LogSeverity severity)
        {
            switch (severity)
            {
                case LogSeverity.INFO:      return new Color(0f, 0.749f, 1f);
                case LogSeverity.WARNING:   return new Color(0.949f, 0.737f, 0.039f);
                case LogSeverity.ERROR:     return new Color(1f, 0.15f, 0f);
                // Any other severity value, such as a newly added enum member, throws here rather
                // than falling back to a default colour.
                default: throw new System.NotImplementedException("There is no colour set for severity '" + severity +
                                                                  "'. This is a programming issue.");
            }
        }
    }
}
