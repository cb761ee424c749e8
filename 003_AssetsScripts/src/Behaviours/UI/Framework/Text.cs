/*
 * Draws a label in its GUITransform rect, with font size proportional to the rect height and a
 * chosen text colour, over textureOverride when one is set.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI")]
    public class Text : GUIObject
    {
        public string text;
        public Texture2D textureOverride;

        public float fontSizeRatio;
        public Color textColor;

        private GUIStyle buttonStyle;

        protected override void StartProtected()
        {
            // The style is copied from the skin's label style so per-object size, colour and
            // background don't change the shared skin. The override texture is applied only once,
            // here.
            this.buttonStyle = new GUIStyle(this.skin.label);

            if (this.textureOverride != null)
                this.buttonStyle.normal.background = this.textureOverride;
        }

        protected override void OnGUIProtected()
        {
            Rect rect = this.gTransform.GetPixelRect();

            this.buttonStyle.fontSize = (int) (rect.height * this.fontSizeRatio);
            this.buttonStyle.normal.textColor = this.textColor;

            GUI.Label(rect, this.text, this.buttonStyle);
        }
    }
}
