/*
 * Holds the asset settings for a burrow, plus runtime values that Burrow sets on a per-cast clone
 * through SetDynamic.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Burrow
{
    public class BurrowData : ElementData
    {
        public float avoidDistance;
        public float depth;
        public float tailLength;
        public float tailDepth;
        public GameObject burrowerPrefab;
        public float startDistanceFromPlayer;


        /// <summary>
        /// The runtime values below keep their defaults until SetDynamic runs.
        /// </summary>
        public float Speed { get; private set; }
        public Vector3 StartPos { get; private set; }
        public Vector3 EndPos { get; private set; }
        public Action<Vector3> UpdateAction { get; private set; }
        public Action EndedAction { get; private set; }

        /// <summary>
        /// This is the only writer of the runtime properties; Burrow calls it on a cloned instance
        /// just before StartBubble.
        /// </summary>
        public void SetDynamic(float speed, Vector3 startPos, Vector3 endPos, Action<Vector3> updateAction, Action endedAction)
        {
            Speed = speed;
            StartPos = startPos;
            EndPos = endPos;
            UpdateAction = updateAction;
            EndedAction = endedAction;
        }
    }
}
