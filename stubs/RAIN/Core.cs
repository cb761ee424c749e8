// Stand-in for RAIN (AI middleware): RAIN.Core - AIRig runs its AI each frame (kinematic from the body, navigator and motor); no behaviour tree.
using System;
using RAIN.Memory;
using RAIN.Motion;
using RAIN.Navigation;
using UnityEngine;

namespace RAIN.Core {
    [Serializable]
    public abstract class RAINAIElement {
        [field: NonSerialized] public AI AI { get; internal set; }
        public virtual void AIInit() { }
        public virtual void Start() { }
    }

    [Serializable]
    public class Kinematic {
        public Vector3 Position;
        public Vector3 Orientation;
        public Vector3 Velocity;
        public Vector3 Forward { get { return Quaternion.Euler(Orientation) * Vector3.forward; } }
        public void ResetVelocities() { Velocity = Vector3.zero; }
        public void UpdateTransformData(float deltaTime) { Position += Velocity * deltaTime; }
    }

    [Serializable]
    public class AI {
        public GameObject Body;
        public RAINMotor Motor = new BasicMotor();
        public RAINNavigator Navigator = new BasicNavigator();
        public RAINMemory WorkingMemory = new RAINMemory();
        public Kinematic Kinematic = new Kinematic();
        public float DeltaTime;

        internal void Update(float deltaTime) {
            DeltaTime = deltaTime;
            Init(Navigator);
            Init(Motor);
            if (Body == null || Motor == null) return;
            Kinematic.Position = Body.transform.position;
            Kinematic.Orientation = Body.transform.eulerAngles;
            Motor.UpdateMotionTransforms();
            if (Motor.MoveTarget != null && Motor.MoveTarget.IsValid) Motor.Move();
            if (Motor.FaceTarget != null && Motor.FaceTarget.IsValid) Motor.Face();
            Motor.ApplyMotionTransforms();
        }

        private void Init(RAINAIElement element) {
            if (element == null || element.AI == this) return;
            element.AI = this;
            element.AIInit();
            element.Start();
        }
    }

    public class AIRig : MonoBehaviour {
        public AI AI = new AI();

        private void Awake() { AI.Body = gameObject; }
        private void Update() { AI.Update(Time.deltaTime); }
    }
}
