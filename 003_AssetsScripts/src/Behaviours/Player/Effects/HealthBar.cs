/*
 * Draws a health bar at the top of the screen, centred horizontally, for the entity on the same
 * object. It is a background label with a foreground label whose width tracks health. Damaged and
 * Healed events for that entity scale the foreground to the resulting health's share of maxHealth,
 * and Killed empties it.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Effects
{
    [RequireComponent(typeof(Entity))]
    [SetActiveWhenTheirs(false)]
    public class HealthBar : MonoBehaviour, EventListener<Killed>, EventListener<Damaged>, EventListener<Healed>
    {
        //EDITOR EDITABLE
        public Color background, foreground;
        public GUIStyle style;
        public float widthScale = .5f;
        public float heightScale = .01f;

        private int maxHealth;
        private Rect backgroundRect, foregroundRect;
        private Entity entity;

        void Start()
        {
            entity = GetComponent<Entity>();
            EventManager.RegisterListener<Damaged> (this, entity);
            EventManager.RegisterListener<Killed> (this, entity);
            EventManager.RegisterListener<Healed> (this, entity);

            // Max health is read once at Start, and sizes come from the screen at that moment. For
            // example, a 1000-wide screen with widthScale 0.5 gives a 500-wide bar starting at x
            // 250.
            maxHealth = entity.maxHealth;
            float width = Screen.width * widthScale;
            float height = Screen.height * heightScale;
            float left = Screen.width / 2f - width/2f;
            backgroundRect = new Rect (left, 0, width, height);
            foregroundRect = new Rect (backgroundRect);
        }

        /// <summary>
        /// Re-enabling the component refills the bar to full width.
        /// </summary>
        public void OnEnable()
        {
            foregroundRect = backgroundRect;
        }

        void OnGUI()
        {
            GUI.backgroundColor = background;
            GUI.Label (backgroundRect, string.Empty, style);
            GUI.backgroundColor = foreground;
            GUI.Label (foregroundRect, string.Empty, style);
        }

        public void HandleEvent(Damaged evt)
        {
            HealthUpdated (evt.ResultHealth);
        }

        public void HandleEvent(Healed evt)
        {
            HealthUpdated (evt.ResultHealth);
        }

        public void HandleEvent(Killed evt)
        {
            foregroundRect.width = 0;
        }


        private void HealthUpdated(int health)
        {
            // The cast to float avoids integer division. For example, 30 of 120 health gives 0.25
            // of the background width.
            float percentageHealth = (float) health / maxHealth;
            foregroundRect.width = percentageHealth * backgroundRect.width;
        }

    }

}
