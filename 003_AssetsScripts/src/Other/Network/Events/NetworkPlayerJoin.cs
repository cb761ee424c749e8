/*
 * Event data holding the TNet.Player that joined; it is built with GameEvent's parameterless
 * constructor and passes no cause object.
 */
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Network.Events
{
    /// <summary>
    /// Another player joined the channel
    /// </summary>
    public class NetworkPlayerJoin : GameEvent
    {
        public NetworkPlayerJoin(TNet.Player player)
        {
            Player = player;
        }

        public TNet.Player Player { get; private set; }
    }
}
