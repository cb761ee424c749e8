/*
 * Five serializable transition states, covering normal play, a transition, and menu focus and menu
 * transitions in or out.
 */
using System;

namespace Assets.Scripts.Behaviours.Effects
{
    [Serializable]
    public enum TransitionValue { NORMAL, TRANSITION, MENU_FOCUS, MENU_TRANSITION_IN, MENU_TRANSITION_OUT }
}
