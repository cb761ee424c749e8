/*
 * Moves one segment of a chained serpent body each frame. The segment is pulled toward its target
 * so it never drifts past its starting distance, displaced along a sine wave, and turned to face
 * the target. The manager assigns Target, Index and Manager and then calls NodeStart and
 * NodeUpdate. All wave parameters are read from the manager, so these properties must be set
 * before either call.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.GameplayScripting.AI.Serpent
{
    [MonoDoc("Controls a single bone on the serpent boss")]
    public class SerpentNode : MonoBehaviour
    {
        /// <summary>
        /// What the node should try to follow. Assigned by the manager
        /// </summary>
        public Transform Target { get; set; }
        /// <summary>
        /// Index of this node, used to evaluate the formulas
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// The control node that was used to setup this node. Stores settings
        /// </summary>
        public SerpentNodeManager Manager { get; set; }

        public bool useTargetUp = true;

        float targetDistance;

        public void NodeStart()
        {
            // The distance at start becomes the maximum allowed gap to the target, so Target must
            // already be set.
            this.targetDistance = Vector3.Distance(transform.position, Target.position);
        }

        public void NodeUpdate()
        {
            float dist = Vector3.Distance(transform.position, Target.position);
            // The node is only pulled, never pushed. For example, with a rest distance of 1 and a
            // current distance of 1.3, the node moves 0.3 toward the target.
            if(dist > targetDistance)
            {
                float correction = dist - targetDistance;
                transform.position = Vector3.MoveTowards(transform.position, Target.position, correction);
            }
            Vector3 lookUp = Target.position - transform.position;
            // Index times indexTimeOffset shifts each node's phase so the wave travels along the
            // body. The curve is evaluated at the integer index, so its horizontal axis is in node
            // indices.
            float timeVal = Time.time * Manager.sineSpeed + Index * Manager.indexTimeOffset;
            float amplitude = Manager.amplitudeOverLength.Evaluate(Index) * Manager.amplitude;
            float sinVal = Mathf.Sin(timeVal) * amplitude;
            float sinVal2 = Mathf.Sin(timeVal * 0.5f) * amplitude;

            // The wave offset is applied after the distance correction, so that correction does
            // not limit it.
            transform.position += transform.forward * sinVal;
            transform.position += transform.up * sinVal2;

            // With useTargetUp, the up hint is the target's backward direction; otherwise,
            // CalculateRootUp eases this node's backward direction toward world up.
            Vector3 upVal = useTargetUp ? -Target.forward : CalculateRootUp();

            Quaternion rotation = Quaternion.LookRotation(lookUp, upVal);
            rotation *= Quaternion.Euler(Manager.offset);
            transform.rotation = rotation;
        }

        private Vector3 CalculateRootUp()
        {
            Vector3 trans = -transform.forward;
            // The step scales with frame time. For example, a speed of 5 at 60 fps moves about 8%
            // of the way each frame.
            return Vector3.Slerp(trans, Vector3.up, Time.deltaTime * Manager.rootUpCorrectSpeed);
        }
    }
}
