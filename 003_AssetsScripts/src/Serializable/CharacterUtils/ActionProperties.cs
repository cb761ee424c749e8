using System;
using System.Linq;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Other.CharacterUtils;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;
using Motion = Assets.Scripts.Behaviours.CharacterUtils.Transformation.Motion;

namespace Assets.Scripts.Serializable.CharacterUtils
{
    /// <summary>
    /// Holds data about an action.
    /// 
    /// Changing member names causes save data loss.
    /// </summary>
    [Serializable]
    public class ActionProperties
    {
        /// <summary>
        /// ID that's used to reference other moves.
        /// </summary>
        [Tooltip("Used to reference other Actions. Ugh, I want the spaghetti machine.")]
        public String uniqueID;

        /// <summary>
        /// A Motion that contains data on how/when to perform actions like jumps.
        /// </summary>
        public Motion motion;

        /// <summary>
        /// Name of the boolean Mecanim parameter used when the action starts.
        /// </summary>
        [Tooltip("Name of boolean mecanim parameter to be used when the action starts. MUST be the same as the State name")]
        public String mecanimName;
        
        /// <summary>
        /// Effects applied when the action starts and ends.
        /// </summary>
        public Other.CharacterUtils.ActionExecutorOther.EffectSelector[] startEffects, endEffects;

        /// <summary>
        /// Do we care about breakpoints?
        /// </summary>
        [Tooltip("This action will not be started unless it fits through the current action's break points")]
        public Boolean mustStartThroughBreakPoint;

        /// <summary>
        /// Points where transitions to other actions are allowed.
        /// </summary>
        [Tooltip("The animation can be interrupted at these points")]
        public BreakPoint[] transitionBreakPoints;

        /// <summary>
        /// Allows Action to set the LookManager to Animation.
        /// </summary>
        public Boolean affectHeadLook = true;

        /// <summary>
        /// Minimum time this action must be running before it can end.
        /// </summary>
        [Tooltip("Minimum time this action must be running before it can end")]
        public Single minTimeBeforeEnd = 0.2f;

        /// <summary>
        /// Minimum time between this action and the one after it.
        /// </summary>
        [Tooltip("Minimum time between this action and the one after it")]
        public Single minTimeBetween = 1;

        /// <summary>
        /// By default only layer 0 is listed. Each entry is an Animator layer index.
        /// </summary>
        public Int32[] potentialMecanimLayers = new[] { 0 };

        #pragma warning disable 0108, 0109
        /// <summary>
        /// The id is wrapped in quotes with a space before the closing one. For example, "Jab" is
        /// shown as 'Jab '.
        /// </summary>
        public override String ToString()
        {
            return "'" + this.uniqueID +" '";
        }
        #pragma warning restore
    }

    /// <summary>
    /// Holds an array of ActionProperties
    /// </summary>
    [Serializable]
    public class ActionPropertiesArray
    {
        /// <summary>
        /// Name of this array.
        /// </summary>
        public String name;

        /// <summary>
        /// The array of contained ActionProperties
        /// </summary>
        public ActionProperties[] array = new ActionProperties[0];

        /// <summary>
        /// The index to an individual ActionProperties
        /// </summary>
        /// <param name="index">the index within the contained array, not size nor capacity</param>
        /// <returns>the ActionProperties at the desired index</returns>
        public ActionProperties this[Int32 index]
        {
            // The indexer passes straight through to the array, so an index outside 0 to Length -
            // 1 throws IndexOutOfRangeException. A new instance starts with an empty array rather
            // than null.
            get { return this.array[index]; }
            set { this.array[index] = value; }
        }

        /// <summary>
        /// Length of the contained ActionProperties array.
        /// </summary>
        public Int32 Length { get { return this.array.Length; } }
    }

    /// <summary>
    /// A window in which an action may transition into other actions.
    /// </summary>
    [Serializable]
    public class BreakPoint
    {
        /// <summary>
        /// The range where this breakpoint takes place.
        /// </summary>
        public MinMaxSlider window;
        
        /// <summary>
        /// The allowed ActionProperties that this is allowed to transition into.
        /// </summary>
        [Tooltip("Unique ID of actions that can be transitioned to at this breakpoint")]
        public String[] transitions;

        /// <summary>
        /// Allows this break point to work with any action
        /// </summary>
        [Tooltip("Allows this break point to work with any action")]
        public Boolean transitionToAny;

        /// <summary>
        /// Allows this break point to transition into itself, effectively making it repeat
        /// </summary>
        [Tooltip("Allows this break point to transition into itself, effectively making it repeat")]
        public Boolean transitionToSelf;

        /// <summary>
        /// Check if possible to transition to a certain ActionProperty during a certain frame.
        /// </summary>
        /// <param name="from">Unique ID of the current Action.</param>
        /// <param name="to">Unique ID of the future Action.</param>
        /// <param name="time">Time elapsed in attack, used to calculate time that window allows attacks to be switched between.</param>
        /// <returns>Result of if this break point is usable or not.</returns>
        public Boolean CanTransitionTo(ActionProperties from, ActionProperties to, Single time)
        {
            /*
             * If the action is not allowed to transition to itself, but it does, get out.
             */
            if (!this.transitionToSelf && from == to)
                return false;
            /*
             * If the time elapsed is less than the minimum time of the window,
             * or it exceeds the maximum time of the window, reject the transition.
             */
            if (time >= this.window.minValue && time <= this.window.maxValue)
            {
                /*
                 * If the break point can transition into any action, regardless of ID type,
                 * allow it.
                 */
                if (this.transitionToAny)
                    return true;
                /*
                 * Otherwise allow it only if the target's ID is among the allowed transitions.
                 */
                else if (this.transitions.Contains(to.uniqueID))
                    return true;
            }
            // This point is reached when the time falls outside the window, or the target is not
            // listed. Both window bounds are inclusive. The self check compares references, not
            // uniqueID, so a different instance with the same id counts as another action.
            // transitions must be non-null unless transitionToAny is set.
            return false;
        }
    }
}
