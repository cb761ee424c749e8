/*
 * Game event without data, built through GameEvent's parameterless constructor, so Cause is null.
 */
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events
{
    public class ActionTimedOut : GameEvent
    {
    }
}
