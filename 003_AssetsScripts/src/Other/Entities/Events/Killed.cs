using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Entities.Events {
    /// <summary>
    /// An entity's health reached zero. Raised with the entity as context
    /// </summary>
    public class Killed : GameEvent {
        public Killed(Entity entity) : base(entity.gameObject) {
            Entity = entity;
        }

        public Entity Entity { get; private set; }
    }
}
