/*
 * Immediate-mode button whose rectangle comes from its GUITransform on each OnGUI pass. A click
 * runs the MOUSE_CLICK actions. Comparing the current hover state with the previous pass's state
 * produces one MOUSE_ENTER or MOUSE_EXIT per transition. Actions are gathered once in
 * StartProtected from the ButtonAction components on the same GameObject.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using System.Linq;
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.UI;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI"), RequireComponent(typeof (GUITransform)), ExecuteInEditMode]
    public class Button : GUIObject
    {
        public string text;
        public float fontSizeRatio;

        private Rect rect;
        private GUIStyle buttonStyle;
        private bool wasHovering;
        private ButtonAction[] actions;

        protected override void StartProtected()
        {
            // The style is copied so that per-button font size changes don't alter the shared
            // skin's button style.
            this.buttonStyle = new GUIStyle(this.skin.button);
            this.actions = this.GetComponents<ButtonAction>();
        }

        protected override void OnGUIProtected()
        {
            this.rect = this.gTransform.GetPixelRect();

            // Font size scales with height: a 60-pixel-high rect with ratio 0.5 gives size 30.
            this.buttonStyle.fontSize = (int) (this.rect.height * this.fontSizeRatio);
            if (GUI.Button(this.rect, this.text, this.buttonStyle)) this.ExecuteActions(ButtonEvent.MOUSE_CLICK);

            bool isHovering = this.PointIsWithin(Input.mousePosition);

            if (isHovering && !this.wasHovering) this.ExecuteActions(ButtonEvent.MOUSE_ENTER);
            if (!isHovering && this.wasHovering) this.ExecuteActions(ButtonEvent.MOUSE_EXIT);

            this.wasHovering = isHovering;
        }

        private bool PointIsWithin(Vector2 point)
        {
            float xMin = this.rect.x;
            float xMax = xMin + this.rect.width;
            // GUI rects measure y downward from the top, but Input.mousePosition measures it
            // upward from the bottom, so the rect is flipped. On a 1080-pixel screen, y 100 with
            // height 50 becomes the range 930 to 980.
            float yMin = Screen.height - this.rect.y - this.rect.height;
            float yMax = yMin + this.rect.height;

            float x = point.x;
            float y = point.y;

            return x >= xMin && x <= xMax && y >= yMin && y <= yMax;
        }

        private void ExecuteActions(ButtonEvent bEvent)
        {
            // With ExecuteInEditMode this component also draws in the editor, and this check keeps
            // actions from firing outside play mode.
            if (!Application.isPlaying) return;

            foreach (ButtonAction action in this.actions.Where(ba => ba.bEvent == bEvent))
                action.Preform();
        }
    }
}
