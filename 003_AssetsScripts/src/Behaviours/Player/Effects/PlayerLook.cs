/*
 * Each frame sets the look manager's direction, preferring a developer lock target, then an
 * idle-look target, then the camera's forward direction. When the selfie button is held or the
 * camera faces back toward the player, the head turns to the camera instead. Idle and lock targets
 * arrive as events raised on this game object.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.Developer;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Effects
{
    [RequireComponent(typeof(LookManager))]
    [MonoDoc("Makes the head and eyes look in the direction of the player's camera")]
    [SetActiveWhenTheirs(false)]
    public class PlayerLook : MonoBehaviour, EventListener<IdleLookBegun>, EventListener<IdleLookEnded>, EventListener<DeveloperLockTargetEvent>
    {
        #region EDITOR EDITABLE
        public string selfieButton = "Selfie";
        [Tooltip("If the camera is looking in front of the player, make the player look back at the camera")]
        public float lookAtCameraDot;
        #endregion

        private Transform cameraLook;
        private LookManager lookManager;

        private bool idleInterest;
        private Vector3 idleInterestTarget;

        private Transform lockTarget;

        void Start()
        {
            cameraLook = GlobalRequirements.Instance.mainCamera.transform;
            lookManager = GetComponent<LookManager>();

            EventManager.RegisterListener<IdleLookBegun>(this, gameObject);
            EventManager.RegisterListener<IdleLookEnded>(this, gameObject);
            EventManager.RegisterListener<DeveloperLockTargetEvent>(this, gameObject);
        }

        void Update()
        {
            Vector3 toLook;

            // Unity's bool conversion of a Transform is false once the object is destroyed, so a
            // destroyed lock target falls through to the other choices.
            if(lockTarget)
                toLook = lockTarget.position - transform.position;
            else if (idleInterest)
                toLook = idleInterestTarget - transform.position;
            else
                toLook = cameraLook.forward;
            
            // This check runs last, so looking at the camera overrides even a lock target.
            if(CameraIsLookingAtPlayer())
                toLook = (cameraLook.position - lookManager.headPosition.position).normalized;
            
            lookManager.direction = toLook;
        }

        bool CameraIsLookingAtPlayer()
        {
            if (UnityEngine.Input.GetButton (selfieButton))
                return true;
            float dotProduct = Vector3.Dot (transform.forward, cameraLook.forward);
            // The dot is 1 when the camera and the player face the same way and -1 when they are
            // opposed. For example, with lookAtCameraDot -0.5 the camera must face mostly toward
            // the player.
            return dotProduct < lookAtCameraDot;
        }

        public void HandleEvent(IdleLookEnded evt)
        {
            idleInterest = false;
        }

        public void HandleEvent(IdleLookBegun evt)
        {
            idleInterest = true;
            idleInterestTarget = evt.Target;
        }

        public void HandleEvent(DeveloperLockTargetEvent evt)
        {
            lockTarget = evt.Target;
        }

    }

}
