/*
 * Event data for a strike on an entity: the entity, the StrikeInfo and the health left after it.
 * The strike's Cause goes to the GameEvent base constructor, so strikeInfo must not be null.
 */
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Entities.Events {
    /// <summary>
    /// An entity was struck. Raised with the entity as context
    /// </summary>
    public class Damaged : GameEvent {
        public Damaged(Entity entity, StrikeInfo strikeInfo, int resultHealth) : base(strikeInfo.Cause) {
            Entity = entity;
            StrikeInfo = strikeInfo;
            ResultHealth = resultHealth;
        }

        public Entity Entity { get; private set; }
        public StrikeInfo StrikeInfo { get; private set; }
        public int ResultHealth { get; private set; }
    }
}
