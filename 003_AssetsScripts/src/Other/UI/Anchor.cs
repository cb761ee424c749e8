using System;
using UnityEngine;

namespace Assets.Scripts.Other.UI
{
    /// <summary>
    /// A point of a rectangle a GUI element is placed by
    /// </summary>
    [Serializable]
    public enum Anchor
    {
        TOP_LEFT, TOP_CENTER, TOP_RIGHT,
        MIDDLE_LEFT, CENTER, MIDDLE_RIGHT,
        BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT
    }

    public static class AnchorExtensions
    {
        /// <returns>Where the anchor lies in a rectangle of the given size, in GUI coordinates (y down)</returns>
        public static Vector2 Position(this Anchor anchor, Vector2 dimensions)
        {
            int column = (int) anchor % 3;
            int row = (int) anchor / 3;
            return new Vector2(dimensions.x * column / 2f, dimensions.y * row / 2f);
        }

        /// <returns>Where the anchor lies on the screen</returns>
        public static Vector2 Position(this Anchor anchor)
        {
            return anchor.Position(new Vector2(Screen.width, Screen.height));
        }
    }
}
