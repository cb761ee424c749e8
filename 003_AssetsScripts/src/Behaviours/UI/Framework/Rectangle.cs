/*
 * Fills its GUITransform rectangle with texture on every OnGUI pass, fitted according to
 * scaleMode.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI")]
    public class Rectangle : GUIObject
    {
        public Texture2D texture;
        public ScaleMode scaleMode;

        protected override void OnGUIProtected()
        {
            GUI.DrawTexture(this.gTransform.GetPixelRect(), this.texture, this.scaleMode);
        }
    }
}
