/*
 * Drives the required CameraOrbit with a constant look input while the game is paused, and hands
 * control back when it resumes. The input arrives through GamePaused and GameResumed events, which
 * are registered with EventManager in Start.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Player;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Behaviours.UI;
using Assets.Scripts.Other.Application;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Camera {
    [RequireComponent(typeof(CameraOrbit))]
    [MonoDoc("Orbits the camera around the player when the game is paused")]
    public class CameraOrbitSpinWhilePaused : MonoBehaviour, EventListener<GamePaused>, EventListener<GameResumed> {

        [Tooltip("Duuuuuuuhhhhhhhhhhhhhhhhhhhhhhhh")]
        public Vector2 spinSpeed;

        private CameraOrbit orbit;

        void Start() {
            EventManager.RegisterListener<GameResumed>(this);
            EventManager.RegisterListener<GamePaused>(this);
            orbit = GetComponent<CameraOrbit>();
        }

        /// <summary>
        /// Each GamePaused turns drag-behind off and sets spinSpeed as the look input. GameResumed
        /// undoes both by re-enabling drag-behind and setting the input to zero.
        /// </summary>
        public void HandleEvent(GamePaused evt) {
           orbit.enableDragBehind = false;
           orbit.SetInputLook(spinSpeed);
        }

        public void HandleEvent(GameResumed evt) {
            orbit.enableDragBehind = true;
            orbit.SetInputLook(Vector2.zero);
        }
    }
}
