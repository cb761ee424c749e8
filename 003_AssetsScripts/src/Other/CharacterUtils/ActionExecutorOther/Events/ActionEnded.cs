/*
 * Game event that carries the causing GameObject and the ActionProperties of the action it reports
 * on, with the same shape as ActionBegun.
 */
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Serializable.CharacterUtils;
using UnityEngine;

namespace Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events
{
    public class ActionEnded : GameEvent
    {
        public ActionEnded(GameObject cause, ActionProperties action)
            : base(cause)
        {
            Action = action;
        }

        public ActionProperties Action { get; private set; }
    }
}
