/*
 * Holds global pause state. Pausing sets a caller-chosen time scale, unlocks the cursor outside
 * the editor and raises GamePaused. Resuming restores scale 1, locks the cursor again outside the
 * editor and raises GameResumed.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Other.Application.Logging;
using UnityEngine;

namespace Assets.Scripts.Behaviours.PauseGUI
{
    public static class Pause
    {
        public static bool IsPaused { get; private set; }

        public static void PauseGame(float timeScale)
        {
            // A repeated pause only logs a warning; the state, time scale and event are still
            // applied again.
            if (IsPaused)
                Logger.Warning("Game paused while already paused");
            IsPaused = true;
            if (!UnityEngine.Application.isEditor)
                Screen.lockCursor = false;
            Time.timeScale = timeScale;
            EventManager.Trigger(new GamePaused());
        }

        public static void ResumeGame()
        {
            if (!IsPaused)
                Logger.Warning("Game resumed while already resumed");
            IsPaused = false;
            if (!UnityEngine.Application.isEditor)
                Screen.lockCursor = true;
            Time.timeScale = 1;
            EventManager.Trigger(new GameResumed());
        }

    }

}
