using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.UI.Other;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Application.Logging;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Application {

    /// <summary>
    /// Used to hold references to objects that may be required by many scripts.
    /// </summary>
    [MonoDoc ("Used to hold references to objects that may be required by many scripts.")]
    public class GlobalRequirements : MonoBehaviour {
        /// <summary>
        /// Set by the first GlobalRequirements to wake. Later instances fill their own fields but
        /// never replace it.
        /// </summary>
        public static GlobalRequirements Instance;
        public GameObject mainCamera;
        public Transform playerHUD;
        public UnityEngine.UI.Image nextElementPreview;
        public RadialGUI nextElementProgress;
        public GameObject elementAcquiredPopup;

        public bool checkForErrors = true;

        /// <summary>
        /// The player.
        /// </summary>
        public GameObject Player { get; set; }

        /// <summary>
        /// The camera shaker. Found on the main camera.
        /// </summary>
        public CameraShake CameraShake { get; private set; }

        /// <summary>
        /// Normal audio manager
        /// </summary>
        public AudioClipManager AudioManager { get; private set; }

        // Use this for initialization
        void Awake() {
            if (Instance == null)
                Instance = this;
            if (mainCamera != null)
                CameraShake = mainCamera.GetComponent<CameraShake>();
            // Missing references only produce warnings, and only when checkForErrors is set. The
            // properties stay null.
            if (CameraShake == null && checkForErrors)
                Logger.Warning("No CameraShake component on main camera");
            if (playerHUD == null && checkForErrors)
                Logger.Warning("No player HUD set");
            // The AudioClipManager must be on this same GameObject.
            AudioManager = GetComponent<AudioClipManager>();
            if (AudioManager == null && checkForErrors)
                Logger.Warning("No AudioClipManager found");
        }
    }
}
