/*
 * Feeds the camera orbit a look input each frame from the mouse or joystick axes, taking whichever
 * has the larger magnitude and then scaling each axis by sensitivity. On GamePaused it sets that
 * input to zero.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Input
{
    [RequireComponent(typeof(CameraOrbit))]
    [SetActiveWhenTheirs(false)]
    [MonoDoc("Player controls for the camera")]
    public class CameraOrbitUserInput : MonoBehaviour, EventListener<GamePaused>
    {
        #region EDITOR EDITABLE
        public string mouseXName = "Mouse X";
        public string mouseYName = "Mouse Y";
        public string joystickXName = "Joystick Look X";
        public string joystickYName = "Joystick Look Y";
        public float joystickMultiplier = 250;
        public Vector2 sensitivity = Vector2.one;
        #endregion

        private CameraOrbit cameraOrbit;

        void Start()
        {
            cameraOrbit = GetComponent<CameraOrbit>();
            EventManager.RegisterListener<GamePaused>(this);
        }

        void Update()
        {
            Vector2 mouseLook = GetLook(mouseXName, mouseYName);
            // Mouse axes are per-frame deltas, while joystick axes report stick position, so the
            // joystick is scaled by the multiplier and frame time. For example, full tilt at 250
            // and 0.02 s gives 5.
            Vector2 joyLook = GetLook(joystickXName, joystickYName) * joystickMultiplier * Time.deltaTime;

            // The two sources are not summed; only the stronger one is used this frame.
            Vector2 look = mouseLook.magnitude > joyLook.magnitude ? mouseLook : joyLook;
            look.x *= sensitivity.x;
            look.y *= sensitivity.y;

            cameraOrbit.SetInputLook(look);
        }

        Vector2 GetLook(string xAxis, string yAxis)
        {
            float x = UnityEngine.Input.GetAxis(xAxis);
            float y = UnityEngine.Input.GetAxis(yAxis);
            return new Vector2(x, y);
        }

        public void HandleEvent(GamePaused evt)
        {
            cameraOrbit.SetInputLook(Vector2.zero);
        }

    }

}
