// Stand-in for RAIN (AI middleware): RAIN.Motion - move/look targets, the motor base and a basic motor that walks the body to its target.
using System;
using RAIN.Core;
using UnityEngine;

namespace RAIN.Motion {
    [Serializable]
    public class MoveLookTarget {
        [SerializeField] private Vector3 vectorTarget;
        [SerializeField] private Transform transformTarget;
        [SerializeField] private bool isVector;

        public Vector3 VectorTarget {
            get { return vectorTarget; }
            set { vectorTarget = value; transformTarget = null; isVector = true; }
        }
        public Transform TransformTarget {
            get { return transformTarget; }
            set { transformTarget = value; isVector = false; }
        }
        public GameObject ObjectTarget {
            get { return transformTarget != null ? transformTarget.gameObject : null; }
            set { TransformTarget = value != null ? value.transform : null; }
        }
        public Vector3 Position { get { return transformTarget != null ? transformTarget.position : vectorTarget; } }
        public bool IsValid { get { return isVector || transformTarget != null; } }
    }

    [Serializable]
    public abstract class RAINMotor : RAINAIElement {
        public MoveLookTarget MoveTarget = new MoveLookTarget();
        public MoveLookTarget FaceTarget = new MoveLookTarget();
        public float Speed = 1f;
        public float RotationSpeed = 180f;
        public float CloseEnoughDistance = 0.1f;
        public float CloseEnoughAngle = 0.1f;
        public bool Allow3DMovement;
        public bool AllowOffGraphMovement;

        public abstract void UpdateMotionTransforms();
        public abstract void ApplyMotionTransforms();
        public abstract bool Move();
        public abstract bool Face();
        public abstract void Stop();
        public abstract bool IsAt(MoveLookTarget aTarget);
        public abstract bool IsAt(Vector3 aPosition);
        public abstract bool IsFacing(MoveLookTarget aTarget);
        public abstract bool IsFacing(Vector3 aPosition);

        public virtual bool MoveTo(Vector3 position) {
            MoveTarget.VectorTarget = position;
            return Move();
        }
        public virtual bool FaceAt(Vector3 position) {
            FaceTarget.VectorTarget = position;
            return Face();
        }
        public virtual bool IsAtMoveTarget { get { return IsAt(MoveTarget); } }
        public virtual bool IsFacingFaceTarget { get { return IsFacing(FaceTarget); } }
    }

    [Serializable]
    public class BasicMotor : RAINMotor {
        [SerializeField] private MoveLookTarget goodTarget = new MoveLookTarget();

        public virtual MoveLookTarget GoodTarget { get { return goodTarget; } }

        public override void UpdateMotionTransforms() {
            AI.Kinematic.Position = AI.Body.transform.position;
            AI.Kinematic.Orientation = AI.Body.transform.eulerAngles;
            AI.Kinematic.ResetVelocities();
        }

        public override void ApplyMotionTransforms() {
            AI.Kinematic.UpdateTransformData(AI.DeltaTime);
            AI.Body.transform.position = AI.Kinematic.Position;
            AI.Body.transform.eulerAngles = AI.Kinematic.Orientation;
        }

        // Walks straight at Speed toward the navigator's next waypoint, turning toward it at RotationSpeed.
        public override bool Move() {
            AI.Navigator.pathTarget = MoveTarget;
            if (IsAt(MoveTarget)) return true;
            MoveLookTarget next = AI.Navigator.GetNextPathWaypoint(Allow3DMovement, AllowOffGraphMovement, null);
            if (next.IsValid) GoodTarget.VectorTarget = next.Position;
            else if (!AllowOffGraphMovement) return true;
            Vector3 to = next.IsValid ? next.Position : MoveTarget.Position;
            Vector3 delta = to - AI.Kinematic.Position;
            if (!Allow3DMovement) delta.y = 0;
            if (AI.DeltaTime > 0) AI.Kinematic.Velocity = Vector3.ClampMagnitude(delta / AI.DeltaTime, Speed);
            if (!FaceTarget.IsValid) Turn(delta);
            return false;
        }

        public override bool Face() {
            Turn(FaceTarget.Position - AI.Kinematic.Position);
            return IsFacing(FaceTarget);
        }

        public override void Stop() { AI.Kinematic.ResetVelocities(); }

        public override bool IsAt(MoveLookTarget aTarget) { return aTarget.IsValid && IsAt(aTarget.Position); }

        public override bool IsAt(Vector3 aPosition) {
            Vector3 delta = aPosition - AI.Kinematic.Position;
            if (!Allow3DMovement) delta.y = 0;
            return delta.magnitude <= CloseEnoughDistance;
        }

        public override bool IsFacing(MoveLookTarget aTarget) { return aTarget.IsValid && IsFacing(aTarget.Position); }

        public override bool IsFacing(Vector3 aPosition) {
            Vector3 delta = aPosition - AI.Kinematic.Position;
            if (delta.x == 0 && delta.z == 0) return true;
            return Mathf.Abs(Mathf.DeltaAngle(AI.Kinematic.Orientation.y, Yaw(delta))) <= CloseEnoughAngle;
        }

        private void Turn(Vector3 direction) {
            if (direction.x == 0 && direction.z == 0) return;
            Vector3 o = AI.Kinematic.Orientation;
            o.y = Mathf.MoveTowardsAngle(o.y, Yaw(direction), RotationSpeed * AI.DeltaTime);
            AI.Kinematic.Orientation = o;
        }

        private static float Yaw(Vector3 direction) { return Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg; }
    }
}
