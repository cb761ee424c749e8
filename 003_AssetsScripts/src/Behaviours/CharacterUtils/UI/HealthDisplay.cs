/*
 * Shows an entity's current health as text on this object's TextMesh, for debugging. Start finds
 * the Entity on the linked object, subscribes to its Damaged events and shows full health. Each
 * Damaged event then overwrites the text with the health left after the hit.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Entities.Events;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.UI {
    /// <summary>
    /// Designed for debugging only. Displays the health of an entity object.
    /// </summary>
    [RequireComponent (typeof(TextMesh))]
    [MonoDoc ("Designed for debugging only. Displays the health of an entity object.")]
    public class HealthDisplay : MonoBehaviour, EventListener<Damaged> {

        public GameObject entityGameObject;

        private Entity entity;
        private TextMesh healthText;

        private void Start() {
            healthText = gameObject.GetComponent<TextMesh>();
            entity = entityGameObject.GetComponent<Entity>();
            // If the linked object has no Entity, the display never subscribes and keeps whatever
            // text it had.
            if (entity == null) {
                Logger.Error("The object did not have an Entity component");
                return;
            }
            EventManager.RegisterListener<Damaged>(this, entity);
            
            SetHealth(entity.maxHealth);
        }

        private void OnEnable() {
            // On the first enable OnEnable runs before Start, while entity is still unset, so this
            // only resets the text to full health on later re-enables.
            if (entity) {
                SetHealth(entity.maxHealth);
            }
        }

        private void SetHealth(int value) {
            healthText.text = value.ToString(CultureInfo.InvariantCulture);
        }

        public void HandleEvent(Damaged evt) {
            SetHealth(evt.ResultHealth);
        }
    }
}
