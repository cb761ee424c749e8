// Stand-in for RAIN (AI middleware): RAIN.Navigation - navigators answer waypoints; BasicNavigator paths straight to pathTarget (no navigation mesh).
using System;
using System.Collections.Generic;
using RAIN.Core;
using RAIN.Motion;
using RAIN.Navigation.Pathfinding;
using UnityEngine;

namespace RAIN.Navigation {
    [Serializable]
    public abstract class RAINNavigator : RAINAIElement {
        public MoveLookTarget pathTarget;
        [field: NonSerialized] public RAINPath CurrentPath { get; protected set; }
        /// <summary>
        /// Always false in this stub, because BasicNavigator builds its straight path within the
        /// call, whereas RAIN's navigator reports true while a path search is still under way.
        /// </summary>
        public bool IsPathfinding { get { return false; } }

        public abstract MoveLookTarget GetNextPathWaypoint(bool allow3DMovement, bool allowOffGraphMovement, MoveLookTarget cachedMoveLookTarget = null);
    }

    [Serializable]
    public class BasicNavigator : RAINNavigator {
        public override MoveLookTarget GetNextPathWaypoint(bool allow3DMovement, bool allowOffGraphMovement, MoveLookTarget cachedMoveLookTarget = null) {
            if (pathTarget == null || !pathTarget.IsValid) {
                CurrentPath = null;
                return new MoveLookTarget();
            }
            CurrentPath = new RAINPath(new List<Vector3> { AI.Kinematic.Position, pathTarget.Position });
            MoveLookTarget next = cachedMoveLookTarget ?? new MoveLookTarget();
            next.VectorTarget = pathTarget.Position;
            return next;
        }
    }
}

namespace RAIN.Navigation.Pathfinding {
    public class RAINPath {
        private readonly List<Vector3> waypoints;

        public RAINPath(List<Vector3> waypoints) { this.waypoints = waypoints; }

        public bool IsValid { get { return waypoints.Count > 0; } }
        /// <summary>
        /// Always false in this stub, because its path runs straight to the target, whereas RAIN
        /// marks a path partial when its search could not reach the target.
        /// </summary>
        public bool IsPartial { get { return false; } }
        public int WaypointCount { get { return waypoints.Count; } }
        public Vector3 GetWaypointPosition(int index) { return waypoints[index]; }
    }
}

// Imported by the project (CachedNavigator.cs) but no member is used; a type makes the namespaces exist.
namespace RAIN.Navigation.NavMesh { internal static class NavMeshNamespace { } }
namespace RAIN.Navigation.Targets { internal static class TargetsNamespace { } }
