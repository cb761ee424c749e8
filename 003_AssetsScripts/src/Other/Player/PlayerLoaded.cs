/*
 * Event that hands over the player's GameObject once it has loaded; the reference stays fixed
 * after construction.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Other.Player
{
    public class PlayerLoaded : GameEvent
    {
        public PlayerLoaded(GameObject player)
        {
            Player = player;
        }

        public GameObject Player { get; private set; }
    }
}
