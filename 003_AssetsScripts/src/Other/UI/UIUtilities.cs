using UnityEngine;

namespace Assets.Scripts.Other.UI
{
    public static class UIUtilities
    {
        private const string NumberedIconPath = "Icons/Numbers/";

        /// <summary>
        /// The icon showing the number of a slot (index 0 shows 1), from Resources/Icons/Numbers/
        /// </summary>
        public static Texture2D GetNumberedIcon(int index)
        {
            return Resources.Load<Texture2D>(NumberedIconPath + (index + 1));
        }
    }
}
