/*
 * Draws image into its GUITransform rect with the chosen scale mode, tinted by tint; nothing is
 * drawn when no image is set.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI")]
    public class Image : GUIObject
    {
        public Texture2D image;
        public ScaleMode scaleMode;
        public Color tint;

        [NeverProfileMethod]
        protected override void OnGUIProtected()
        {
            if (this.image == null) return;

            // GUI.color is global, so it is saved here and restored after drawing to keep the tint
            // off later draws.
            Color oldColor = GUI.color;
            Rect rect = this.gTransform.GetPixelRect();
            GUI.color = this.tint;
            GUI.DrawTexture(rect, this.image, this.scaleMode);
            GUI.color = oldColor;
        }
    }
}
