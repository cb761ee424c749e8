using UnityEngine;

namespace Assets.Scripts.Behaviours.UI.Other
{
    /// <summary>
    /// An IMGUI drop-down list: a button showing the selection that opens the list below it
    /// </summary>
    public class ComboBox
    {
        private int selectedIndex;

        public ComboBox(int selectedIndex)
        {
            this.selectedIndex = selectedIndex;
        }

        /// <summary>
        /// True while the list is open
        /// </summary>
        public bool IsClicked { get; private set; }

        /// <summary>
        /// Draws the box and returns the selected index
        /// </summary>
        public int List(Rect rect, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
        {
            float lineHeight = listStyle.CalcHeight(listContent[0], 1f);

            if (GUI.Button(new Rect(rect.x, rect.y, rect.width, lineHeight), buttonContent.text, buttonStyle))
                IsClicked = !IsClicked;

            if (IsClicked)
            {
                Rect listRect = new Rect(rect.x, rect.y + lineHeight, rect.width, lineHeight * listContent.Length);
                GUI.Box(listRect, GUIContent.none, boxStyle);
                for (int i = 0; i < listContent.Length; i++)
                {
                    if (GUI.Button(new Rect(listRect.x, listRect.y + i * lineHeight, listRect.width, lineHeight), listContent[i].text, listStyle))
                    {
                        selectedIndex = i;
                        IsClicked = false;
                    }
                }
            }

            return selectedIndex;
        }
    }
}
