/*
 * A serializable enum of three button events: mouse enter, mouse exit and click.
 */
using System;

namespace Assets.Scripts.Other.UI
{
    [Serializable]
    public enum ButtonEvent { MOUSE_ENTER, MOUSE_EXIT, MOUSE_CLICK }
}
