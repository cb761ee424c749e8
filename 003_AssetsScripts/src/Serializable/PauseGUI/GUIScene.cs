/*
 * Describes one pause GUI scene that opens when any listed open button is pressed and closes
 * according to its switch mode. The private open flag is set only by Open and Close, and it keeps
 * ReadyToOpen and ReadyToClose from firing in the wrong state.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Serializable.PauseGUI
{
    [Serializable]
    public class GUIScene 
    {
        [Tooltip("For description only")]
        public string name;
        public string[] openButtons;
        public string[] closeButtons;
        public SwitchMode switchMode;
        public GameObject sceneObject;

        public float pauseTimeScale = 0.5f;

        private bool open;

        public bool ReadyToOpen()
        {
            return !open && openButtons.Any(Input.GetButtonDown);
        }

        public bool ReadyToClose()
        {
            if (!open)
                return false;

            switch (switchMode)
            {
                case SwitchMode.HOLD:
                    // HOLD closes when any close button is released; TOGGLE closes on a new press.
                    return closeButtons.Any(Input.GetButtonUp);
                case SwitchMode.TOGGLE:
                    return closeButtons.Any(Input.GetButtonDown);
                default:
                    throw new NotImplementedException();
            }
        }

        public void Open()
        {
            sceneObject.SetActive(true);
            open = true;
        }

        public void Close()
        {
            sceneObject.SetActive(false);
            open = false;
        }
    }
}
