/*
 * A contract that gives a list entry its display name, icon texture and icon tint colour.
 */
using UnityEngine;

namespace Assets.Scripts.Other.UI
{
    public interface Listable
    {
        string GetName();
        Texture2D GetIcon();
        Color GetIconTint();
    }
}
