/*
 * Base for an option control that draws a label, then its own control inside a horizontal row, and
 * saves the option when a mouse press that began inside the control is released. Subclasses draw
 * the control, return its rect and supply the current value. On release, the value and the option
 * type are passed to a constructor of T by reflection. The result is written to the player save
 * and an ApplyOptionsEvent is raised for that type.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Options;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Options.UI
{
    public abstract class OptionUI<T, T2> : SelfDrawingListable
        where T : Option<T2>
    {
        //EDITOR EDITABLE
        public string label;
        public OptionType type;

        private Rect paintedRect;
        private bool waitingForMouseRelease;

        protected abstract void StartProtected();
        protected abstract Rect DrawProtected();
        protected abstract T2 GetValue();

        public void Start()
        {
            StartProtected ();
        }

        public void Draw()
        {
            GUILayout.Label (label, GUILayout.ExpandWidth (true));
            GUILayout.BeginHorizontal ();

            // The event type is read before drawing because the subclass's controls may use the
            // event, which changes Event.current.type.
            EventType eventType = Event.current.type;
            Rect rect = DrawProtected ();
            // The rect is cached only on Repaint, and that cached rect is used for hit testing on
            // every other event type.
            if (eventType == EventType.Repaint)
                paintedRect = rect;
            else
                CheckMouseEvent (eventType, paintedRect);

            GUILayout.EndHorizontal ();
        }

        private void CheckMouseEvent(EventType eventType, Rect rect)
        {
            if (eventType == EventType.MouseDown && rect.Contains (Event.current.mousePosition))
                waitingForMouseRelease = true;
            // Ignore is treated like MouseUp, so the option is still applied when the release
            // event arrives as Ignore.
            bool mouseUp = eventType == EventType.MouseUp || eventType == EventType.Ignore;
            if (mouseUp && waitingForMouseRelease)
            {
                waitingForMouseRelease = false;
                ApplyOption();
            }
        }

        private void ApplyOption()
        {
            T2 value = GetValue();

            //quite black magic here....
            T instance = System.Activator.CreateInstance (typeof(T), type, value) as T;
            if (instance == null) {
                Logger.Error ("Unable to instantiate " + typeof(T).Name + " using reflection");
                return;
            }

            PlayerSave.WriteOption(instance);
            EventManager.Trigger (new ApplyOptionsEvent(type));
        }

		/// <summary>
		/// Flips the rect's y from GUI space (origin top-left) to screen space (origin bottom-left)
		/// before testing the point. For example, on a 600-high screen a rect at y 100 with height
		/// 50 spans y 450 to 500.
		/// </summary>
		private bool PointIsWithin(Rect rect, Vector2 point)
		{
			float minX = rect.x;
			float maxX = minX + rect.width;

			float minY = Screen.height - rect.y - rect.height;
			float maxY = minY + rect.height;

			float argX = point.x;
			float argY = point.y;

			return argX >= minX
					&& argX <= maxX
					&& argY >= minY
					&& argY <= maxY;
		}
    }

}
