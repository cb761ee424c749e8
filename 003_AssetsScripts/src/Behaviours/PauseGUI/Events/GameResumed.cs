/*
 * Event raised by Pause.ResumeGame after time scale is restored.
 */
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Behaviours.PauseGUI.Events
{
    public class GameResumed : GameEvent
    {

    }

}
