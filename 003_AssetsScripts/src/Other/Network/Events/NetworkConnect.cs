using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Network.Events
{
    /// <summary>
    /// The result of connecting to a server
    /// </summary>
    public class NetworkConnect : GameEvent
    {
        public NetworkConnect(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; private set; }

        public string Message { get; private set; }
    }
}
