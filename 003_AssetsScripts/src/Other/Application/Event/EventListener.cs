/*
 * A typed event handler contract that is contravariant in T, so a listener for a base GameEvent
 * also accepts derived events.
 */
namespace Assets.Scripts.Other.Application.Event
{
    public interface EventListener<in T> : IEventListener
        where T : GameEvent
    {
        void HandleEvent(T evt);
    }
}
