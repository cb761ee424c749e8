/*
 * Editable text box that keeps an edit only when it passes the active filter. GUI.TextField
 * returns the edited string, and text is updated only if the filter allows it, so a rejected
 * keystroke leaves the previous text.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using System.Text.RegularExpressions;
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI"), RequireComponent(typeof (GUITransform)), ExecuteInEditMode]
    public class TextField : GUIObject
    {
        public string text;
        public float fontSizeRatio;
        public int maxLength;

        public bool useAllowRegex;
        public bool useBanRegex;
        public string allowRegex = @"\w";
        public string banRegex;

        private GUIStyle style;

        protected override void StartProtected()
        {
            this.style = new GUIStyle(this.skin.textField);
        }

        protected override void OnGUIProtected()
        {
            Rect rect = this.gTransform.GetPixelRect();
            this.style.fontSize = (int) (rect.height*this.fontSizeRatio);

            string newText = GUI.TextField(rect, this.text, this.maxLength, this.style);

            // The allow filter wins when both flags are set. Every match is stripped, and the edit
            // is kept only if nothing remains. With \w, the text "ab c" is rejected because of its
            // space, while an empty string passes.
            if (this.useAllowRegex)
            {
                string disallowed = Regex.Replace(newText, this.allowRegex, "");

                if (disallowed.Length == 0)
                {
                    this.text = newText;
                }
            }
            else if(this.useBanRegex)
            {
                // Any match of banRegex anywhere in the text rejects the whole edit.
                Match match = Regex.Match(newText, this.banRegex);

                if (!match.Success)
                {
                    this.text = newText;
                }
            }
            else
            {
                this.text = newText;
            }
        }
    }
}
