/*
 * Button action that relays each activation to every registered ButtonObserver. It calls Clicked,
 * MouseEnter or MouseExit according to its bEvent and passes the Button found on the same
 * GameObject in Start. The observer list is created on demand in Start, AddObserver and
 * RemoveObserver, so observers can register before Start runs.
 */
namespace Assets.Scripts.Behaviours.UI.Actions
{
    using System;
    using System.Collections.Generic;
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.UI;
    using Framework;

    [MonoDoc("Alerts all observers when the button is activated."), NearObsolete("System will be replaced by uGUI")]
    public class Subject : ButtonAction
    {
        private List<ButtonObserver> observers;
        private Button button;

        private void Start()
        {
            if (this.observers == null) this.observers = new List<ButtonObserver>();
            this.button = this.GetComponent<Button>();
        }

        public override void Preform()
        {
            foreach (ButtonObserver observer in this.observers)
            {
                // The switch sits inside the loop, so an unsupported bEvent throws only when at
                // least one observer is registered.
                switch (this.bEvent)
                {
                    case ButtonEvent.MOUSE_CLICK: observer.Clicked(this.button); break;
                    case ButtonEvent.MOUSE_ENTER: observer.MouseEnter(this.button); break;
                    case ButtonEvent.MOUSE_EXIT: observer.MouseExit(this.button); break;
                    default: throw new NotImplementedException();
                }
            }
        }

        public void AddObserver(ButtonObserver observer)
        {
            if (this.observers == null) this.observers = new List<ButtonObserver>();
            this.observers.Add(observer);
        }

        public void RemoveObserver(ButtonObserver observer)
        {
            if (this.observers == null) this.observers = new List<ButtonObserver>();
            // Removing an observer that was never added leaves the list unchanged.
            this.observers.Remove(observer);
        }
    }
}
