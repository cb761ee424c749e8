/*
 * Turns an ObjectUser's selection and button presses into calls on one UseableObject. The base
 * class keeps the selected flag, the target and the time of the last use. DoSelect and DoDeSelect
 * drive the object, the sound, the prompt and the events, while Use records the time and fires the
 * use. The extension picks a subclass from the enum: TapUseage uses the object on each press,
 * ToggleUseage holds it while switched on, and AutoUseUseage uses it on selection.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage.Events;
using Assets.Scripts.Behaviours.Player.Mechanics;
using UnityEngine;

namespace Assets.Scripts.Other.ObjectUseage
{
    /// <summary>
    /// How an ObjectUser selects, uses and deselects one UseableObject
    /// </summary>
    public abstract class UseageType
    {
        protected readonly ObjectUser user;
        protected UseableObject target;

        private bool selected;
        /// <summary>
        /// Starts at negative infinity, so CoolingDown is false before the first use.
        /// </summary>
        private float lastUseTime = float.NegativeInfinity;

        protected UseageType(ObjectUser user)
        {
            this.user = user;
        }

        /// <summary>
        /// True when this logic is finished with its object and can be replaced
        /// </summary>
        public bool ReadyToDestroy()
        {
            // Deselection never clears target, so once an object has been selected this waits for
            // ReadyForNewObject, including the cooldown.
            return target == null || ReadyForNewObject();
        }

        /// <summary>
        /// True when nothing is selected or in use and the re-select delay has passed
        /// </summary>
        public bool ReadyForNewObject()
        {
            return !selected && !InUse() && !CoolingDown();
        }

        public virtual void DoSelect(UseableObject obj)
        {
            target = obj;
            selected = true;
            obj.SetCurves(user.selectionCurve, user.usageCurve);
            obj.Select(user.characterObject);
            PlayClip(user.selectClip);
            EventManager.Trigger(new SelectObject(obj.gameObject), user.characterObject);
        }

        public virtual void DoDeSelect()
        {
            // Repeated deselects do nothing, so the prompt, sound and event fire only once per
            // selection.
            if (!selected)
                return;
            selected = false;
            ShowMessage(false);
            target.DeSelect(user.characterObject);
            PlayClip(user.deSelectClip);
            EventManager.Trigger(new DeSelectObject(target.gameObject), user.characterObject);
        }

        public abstract void DoInteract();

        protected virtual bool InUse()
        {
            return false;
        }

        protected bool Selected()
        {
            return selected;
        }

        protected bool CoolingDown()
        {
            // Example: with reSelectDelay .5 and a use at 10.0, this stays true until Time.time
            // reaches 10.5.
            return Time.time < lastUseTime + user.reSelectDelay;
        }

        protected void Use()
        {
            // Needs a target from DoSelect; the time is stored before the object is used, so the
            // cooldown starts from this press.
            lastUseTime = Time.time;
            target.Use(user.characterObject);
            EventManager.Trigger(new UseObject(user.characterObject, target.gameObject), user.characterObject);
        }

        protected void ShowMessage(bool show)
        {
            var message = user.messageObject;
            if (message == null)
                return;
            message.SetActive(show);
            var text = message.GetComponentInChildren<TextMesh>();
            // The text is rewritten only when shown and a TextMesh child exists; hiding only
            // deactivates the message object.
            if (show && text != null)
                text.text = "Press " + user.button + " " + target.useVerb;
        }

        private void PlayClip(AudioClip clip)
        {
            var global = GlobalRequirements.Instance;
            // A missing clip, global object or audio manager skips the sound without an error.
            if (clip == null || global == null || global.AudioManager == null)
                return;
            global.AudioManager.PlayClip3D(clip, AudioGroupName.OTHER, user.gameObject, user.clipProps, false);
        }
    }

    public static class UseageTypeNameExtensions
    {
        public static UseageType GetUseageType(this UseageTypeName type, ObjectUser user)
        {
            switch (type)
            {
                case UseageTypeName.TOGGLE:
                    return new ToggleUseage(user);
                case UseageTypeName.AUTO_USE:
                    return new AutoUseUseage(user);
                // Any name other than TOGGLE or AUTO_USE falls back to tap behaviour.
                default:
                    return new TapUseage(user);
            }
        }
    }

    /// <summary>
    /// Select when near, use on each press
    /// </summary>
    public class TapUseage : UseageType
    {
        public TapUseage(ObjectUser user) : base(user)
        {
        }

        public override void DoSelect(UseableObject obj)
        {
            base.DoSelect(obj);
            ShowMessage(true);
        }

        public override void DoInteract()
        {
            // Presses inside the cooldown window are ignored.
            if (Selected() && !CoolingDown())
                Use();
        }
    }

    /// <summary>
    /// A press turns the object on, the next press turns it off. The object stays selected while on.
    /// </summary>
    public class ToggleUseage : UseageType
    {
        private bool on;
        private bool leftRange;

        public ToggleUseage(ObjectUser user) : base(user)
        {
        }

        public override void DoSelect(UseableObject obj)
        {
            base.DoSelect(obj);
            leftRange = false;
            ShowMessage(true);
        }

        public override void DoDeSelect()
        {
            // While the object is switched on, leaving range only sets leftRange, so the object
            // stays selected until it is switched off.
            if (on)
                leftRange = true;
            else
                base.DoDeSelect();
        }

        public override void DoInteract()
        {
            if (!Selected())
                return;
            // The flag flips before Use, so both the on press and the off press count as uses;
            // unlike TapUseage, no cooldown is checked.
            on = !on;
            Use();
            // Switching off after leaving range completes the deselect that was put off.
            if (!on && leftRange)
                base.DoDeSelect();
        }

        protected override bool InUse()
        {
            // Being on keeps ReadyForNewObject false, so the user cannot move to another object.
            return on;
        }
    }

    /// <summary>
    /// The object is used as soon as it is selected
    /// </summary>
    public class AutoUseUseage : UseageType
    {
        public AutoUseUseage(ObjectUser user) : base(user)
        {
        }

        public override void DoSelect(UseableObject obj)
        {
            base.DoSelect(obj);
            // Use runs right after base.DoSelect, which sets the target that Use needs.
            Use();
        }

        /// <summary>
        /// Presses do nothing here; the object is used only when it is selected.
        /// </summary>
        public override void DoInteract()
        {
        }
    }
}
