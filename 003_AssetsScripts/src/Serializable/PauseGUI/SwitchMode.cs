/*
 * Two modes: TOGGLE closes a GUIScene on a new press, and HOLD closes it on release.
 */
namespace Assets.Scripts.Serializable.PauseGUI
{
    public enum SwitchMode { TOGGLE, HOLD }

}
