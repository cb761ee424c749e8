/*
 * Links the serpent nodes into a chain and updates them from one place in array order. Start gives
 * node 0 initialTarget and each later node the previous node's transform, then assigns index and
 * manager and records rest distances. Update runs front to back, so each node follows a target
 * that has already moved this frame.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.GameplayScripting.AI.Serpent
{

    [MonoDoc("Assigns indexes to each bone of the serpent boss, and ensures they all update in the correct order.")]
    public class SerpentNodeManager : MonoBehaviour
    {
        public SerpentNode[] nodes;
        public Transform initialTarget;
        public Vector3 offset;
        public float indexTimeOffset;
        public float sineSpeed;
        public float amplitude;
        public AnimationCurve amplitudeOverLength;
        public float rootUpCorrectSpeed;

        void Start()
        {
            for(int i = 0; i < nodes.Length; i++)
            {
                var node = nodes[i];
                if(i == 0)
                {
                    node.Target = initialTarget;
                } else
                {
                    node.Target = nodes[i - 1].transform;
                }
                node.Index = i;
                node.Manager = this;
                // Called after Target is assigned, because NodeStart measures the distance to it.
                node.NodeStart();
            }
        }

        void Update()
        {
            foreach (var node in nodes)
            {
                node.NodeUpdate();
            }
        }
    }
}
