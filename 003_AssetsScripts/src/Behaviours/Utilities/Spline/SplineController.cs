/*
 * Moves a target through the child transforms of a root along a smooth curve over a set duration.
 * FollowSpline resets the run and calls Build, which turns the children into the path list plus
 * two extra control points. Apply then runs at once and on each Update, placing and rotating the
 * target and passing node numbers to the callback. Update advances the time and, at the end,
 * either restarts the lap or stops.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities.Spline 
{
    /// <summary>
    /// Moves a transform along a Hermite spline through the children of the spline root
    /// </summary>
    [MonoDoc("Moves a transform along a Hermite spline through the children of the spline root")]
    public class SplineController : MonoBehaviour
    {
        [Tooltip("Its children, in order, are the nodes. Uses this object when empty")]
        public GameObject splineRoot;

        [Tooltip("Transform moved when FollowSpline is given none")]
        public Transform target;

        [Tooltip("Seconds to travel the whole spline")]
        public float duration = 10f;

        public eOrientationMode orientationMode = eOrientationMode.NODE;
        public eWrapMode wrapMode = eWrapMode.ONCE;
        [Tooltip("EXPLICIT: the first and last nodes only shape the curve and are not travelled through")]
        public eEndPointsMode endPointsMode = eEndPointsMode.AUTO;

        /// <summary>
        /// Nodes actually travelled through; in a closed run the first node is appended again, so
        /// the last segment returns to it.
        /// </summary>
        private readonly List<Transform> path = new List<Transform>();
        /// <summary>
        /// Control points beyond the first and last path nodes, used only to shape the end
        /// segments.
        /// </summary>
        private Vector3 before, after;
        private Transform following;
        private Action<int> nodeReached;
        private float time;
        /// <summary>
        /// Index of the last path node reported; -1 means none yet.
        /// </summary>
        private int reported;

        /// <summary>
        /// Number of nodes travelled through
        /// </summary>
        public int NodeCount
        {
            get
            {
                var root = (splineRoot ? splineRoot : gameObject).transform;
                // With two or fewer children there are no inner nodes to drop in EXPLICIT mode, so
                // all children count; this matches how Build fills the path before closing it.
                return endPointsMode == eEndPointsMode.EXPLICIT && root.childCount > 2 ? root.childCount - 2 : root.childCount;
            }
        }

        /// <summary>
        /// Moves the target (or the configured target when null) along the spline from its first node.
        /// onNodeReached gets the number of each node as it is reached: 1 for the first, NodeCount for the last.
        /// </summary>
        public void FollowSpline(Transform followTarget, Action<int> onNodeReached = null)
        {
            following = followTarget ? followTarget : target;
            nodeReached = onNodeReached;
            time = 0f;
            // -1 so that the first Apply reports node 1 straight away.
            reported = -1;
            Build();
            // With no target or fewer than two path nodes nothing moves, and Update stays idle
            // because following is null.
            if (following == null || path.Count < 2)
            {
                following = null;
                return;
            }
            Apply();
        }

        private void Build()
        {
            var root = (splineRoot ? splineRoot : gameObject).transform;
            var nodes = new List<Transform>();
            for (var i = 0; i < root.childCount; i++)
                nodes.Add(root.GetChild(i));

            path.Clear();
            var explicitEnds = endPointsMode == eEndPointsMode.EXPLICIT && nodes.Count > 2;
            path.AddRange(explicitEnds ? nodes.GetRange(1, nodes.Count - 2) : nodes);
            if (path.Count < 2)
                return;

            if (Closed())
            {
                // The wrapping neighbours smooth the joint of a closed loop: the last node comes
                // before the first, and the second node comes after the appended copy.
                before = path[path.Count - 1].position;
                after = path[1].position;
                path.Add(path[0]);
            }
            else if (explicitEnds)
            {
                before = nodes[0].position;
                after = nodes[nodes.Count - 1].position;
            }
            else
            {
                // Open ends reuse the end nodes as their own outside neighbours, so each end
                // tangent is half of the first or last segment.
                before = path[0].position;
                after = path[path.Count - 1].position;
            }
        }

        private bool Closed()
        {
            return wrapMode == eWrapMode.LOOP || endPointsMode == eEndPointsMode.AUTOCLOSED;
        }

        private void Update()
        {
            if (following == null)
                return;

            time += Time.deltaTime;
            // Clamping to duration makes the final Apply land exactly on the end node, with t
            // equal to 1.
            var end = time >= duration;
            if (end)
                time = duration;
            Apply();

            if (end)
            {
                if (wrapMode == eWrapMode.LOOP)
                {
                    time = 0f;
                    // Node 1 was just reported as the end of the lap, so setting 0 keeps it from
                    // being reported again when the next lap starts.
                    reported = 0;
                }
                else
                    following = null;
            }
        }

        private void Apply()
        {
            var segments = path.Count - 1;
            var segmentTime = duration / segments;
            // Example: 5 path nodes over 10 s give 4 segments of 2.5 s each. At 6 s the segment is
            // 2 and t is .4. At 10 s the Min keeps the segment at 3 with t equal to 1.
            var segment = Mathf.Min((int)(time / segmentTime), segments - 1);
            var t = Mathf.Clamp01((time - segment * segmentTime) / segmentTime);

            var position = Point(segment, t);
            // TANGENT faces along the curve; every other mode blends the rotations of the
            // segment's two nodes by t.
            if (orientationMode == eOrientationMode.TANGENT)
            {
                // The tangent is a central difference of ±.01 in t; a zero-length tangent leaves
                // the rotation unchanged.
                var tangent = Point(segment, Mathf.Min(t + .01f, 1f)) - Point(segment, Mathf.Max(t - .01f, 0f));
                if (tangent.sqrMagnitude > 0f)
                    following.rotation = Quaternion.LookRotation(tangent);
            }
            else
                following.rotation = Quaternion.Slerp(path[segment].rotation, path[segment + 1].rotation, t);
            following.position = position;

            // The small epsilon absorbs float error at segment boundaries. The loop reports every
            // node passed, so a long frame skips none. Taking the modulo of NodeCount turns a
            // loop's appended first node back into 1; with 4 nodes, reported 4 gives 4 % 4 + 1 =
            // 1.
            var reached = Mathf.Min((int)(time / segmentTime + .0001f), segments);
            var count = NodeCount;
            while (reported < reached)
            {
                reported++;
                if (nodeReached != null)
                    nodeReached(reported % count + 1);
            }
        }

        // Hermite curve between path[i] and path[i+1], tension .5
        private Vector3 Point(int i, float t)
        {
            // Beyond the path ends the stored before and after points serve as neighbours. At t 0
            // this returns p1, and at t 1 it returns p2.
            var p0 = i > 0 ? path[i - 1].position : before;
            var p1 = path[i].position;
            var p2 = path[i + 1].position;
            var p3 = i + 2 < path.Count ? path[i + 2].position : after;

            var t2 = t * t;
            var t3 = t2 * t;
            // Each tangent is half the span between the two neighbours on either side of its node.
            var tangent1 = .5f * (p2 - p0);
            var tangent2 = .5f * (p3 - p1);

            return (2f * t3 - 3f * t2 + 1f) * p1 + (-2f * t3 + 3f * t2) * p2
                   + (t3 - 2f * t2 + t) * tangent1 + (t3 - t2) * tangent2;
        }
    }
}
