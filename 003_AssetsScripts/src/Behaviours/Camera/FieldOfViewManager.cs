using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Options;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Options;
using Assets.Scripts.Other.Options.OptionTypes;
using Assets.Scripts.Other.Player;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Camera {

    [RequireComponent(typeof(UnityEngine.Camera))]
    public class FieldOfViewManager : MonoBehaviour, EventListener<ApplyOptionsEvent> {

        UnityEngine.Camera cam;
        float restFieldOfView;

        void Start() {
            cam = GetComponent<UnityEngine.Camera>();
            EventManager.RegisterListener(this);
            // Applies the saved field of view at startup without waiting for an options event.
            HandleEvent(new ApplyOptionsEvent(OptionType.FIELD_OF_VIEW));
        }

        public void DeltaChange(float deltaFieldOfView) {
            // Scales relative to the resting value: rest 60 with delta 0.25 gives 75, and delta 0
            // restores rest.
            cam.fieldOfView = restFieldOfView + restFieldOfView * deltaFieldOfView;
        }

        /// <summary>
        /// Handles when the player saves their options or the game starts. If it was field of view settings that updated, updates them.
        /// </summary>
        /// <param name="evt">Evt.</param>
        public void HandleEvent(ApplyOptionsEvent evt) {
            // Other option types leave the camera and resting value unchanged.
            if(evt.OptionType == OptionType.FIELD_OF_VIEW) {
                restFieldOfView = PlayerSave.ReadOption<FloatOption, float>(OptionType.FIELD_OF_VIEW);
                cam.fieldOfView = restFieldOfView;
            }
        }
    }
}
