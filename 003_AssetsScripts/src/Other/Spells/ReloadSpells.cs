/*
 * An empty GameEvent subclass; its type alone identifies the event.
 */
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Spells
{
    public class ReloadSpells : GameEvent
    {
    }
}
