namespace Assets.Scripts.Other.Application.Event
{
    /// <summary>
    /// Non-generic base of every EventListener, so listeners of any event type can be stored and compared together
    /// </summary>
    public interface IEventListener
    {
    }
}
