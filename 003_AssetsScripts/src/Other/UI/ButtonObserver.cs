/*
 * An observer for Button clicks and mouse enter or exit; each call passes the Button involved.
 */
using Assets.Scripts.Behaviours.UI.Framework;

namespace Assets.Scripts.Other.UI
{
    public interface ButtonObserver
    {
        void Clicked(Button button);
        void MouseEnter(Button button);
        void MouseExit(Button button);
    }
}
