/*
 * Concrete UnityEvent subclass whose listeners receive one int argument; it adds no members.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using UnityEngine.Events;

    public class ItemClickEvent : UnityEvent<int>
    {
    }
}
