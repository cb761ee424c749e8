/*
 * Turns the two network messages into global NetworkConnect and NetworkPlayerJoin events, raised
 * with no target object.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Events;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Application.Event {

    [MonoDoc("Triggers the network events when TNet reports a connection's result or a joining player")]
    public class NetworkEventCaller : MonoBehaviour {

        private void OnNetworkConnect(bool success, string message) {
            EventManager.Trigger(new NetworkConnect(success, message));
        }

        private void OnNetworkPlayerJoin(TNet.Player player) {
            EventManager.Trigger(new NetworkPlayerJoin(player));
        }
    }
}
