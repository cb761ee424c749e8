using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Entities.Events {
    /// <summary>
    /// An entity was healed. Raised with the entity as context
    /// </summary>
    public class Healed : GameEvent {
        public Healed(int amount, int resultHealth) {
            Amount = amount;
            ResultHealth = resultHealth;
        }

        public int Amount { get; private set; }
        public int ResultHealth { get; private set; }
    }
}
