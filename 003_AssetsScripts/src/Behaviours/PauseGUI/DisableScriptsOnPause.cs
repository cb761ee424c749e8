/*
 * Turns a configured set of behaviours off when GamePaused is raised and back on for GameResumed.
 * It listens globally from Start until the component is destroyed.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using UnityEngine;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Other.Network.Activation;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.PauseGUI
{
	[MonoDoc("Disables scripts when the game is paused, enables them again when the game is resumed")]
	[SetActiveWhenTheirs(false)]
    public class DisableScriptsOnPause : MonoBehaviour, EventListener<GamePaused>, EventListener<GameResumed>
    {
        public MonoBehaviour[] scripts;

        private void Start()
        {
            EventManager.RegisterListener<GamePaused>(this);
            EventManager.RegisterListener<GameResumed>(this);
        }

        /// <summary>
        /// Setting enabled to false stops Unity calling Update and similar per-frame methods on
        /// each listed script.
        /// </summary>
        public void HandleEvent(GamePaused evt)
        {
            foreach (MonoBehaviour script in scripts)
                script.enabled = false;
        }

        public void HandleEvent(GameResumed evt)
        {
            foreach (MonoBehaviour script in scripts)
                script.enabled = true;
        }

        /// <summary>
        /// Unregisters both listeners added in Start, so none are left on the manager after this
        /// object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            EventManager.UnregisterListener<GamePaused>(this);
            EventManager.UnregisterListener<GameResumed>(this);
        }

    }

}
