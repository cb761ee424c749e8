/*
 * A serializable wrapper holding one event name as a string.
 */
using System;

namespace Assets.Scripts.Serializable.Properties
{
    [Serializable]
    public class EventSelector
    {
        public string eventName;
    }
}
