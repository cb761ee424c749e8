/*
 * Draws a full-screen color overlay whose alpha eases toward a goal, for fading between menus and
 * scenes. A ScreenTransition event picks a goal alpha and a speed from the TransitionMap with the
 * matching transition. Update lerps with unscaled time, so fades run even when time scale is zero,
 * and OnGUI paints the current alpha over the screen. When the alpha arrives, the event's callback
 * runs and, if requested, a fade back to NORMAL starts.
 */
using System;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using UnityEngine;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.Behaviours.Effects {
    /// <summary>
    /// The event to request a screen transition
    /// </summary>
    public class ScreenTransition : GameEvent {

        /// <summary>
        /// What transition to change to
        /// </summary>
        public TransitionValue Transition { get; private set; }

        /// <summary>
        /// Instantly change values without lerping
        /// </summary>
        public bool Instant { get; private set; }

        /// <summary>
        /// Called when the transition is no longer lerping
        /// </summary>
        public Action DoneCallback { get; private set; }

        /// <summary>
        /// When the transition is done, automatically transition back to normal
        /// </summary>
        public bool AutoNormalize { get; private set; }

        /// <summary>
        /// The transition is turned into a target alpha only through the listener's TransitionMap
        /// entries. The callback and auto-normalize flag are acted on once that target is reached.
        /// </summary>
        public ScreenTransition(TransitionValue transition, bool instant, Action doneCallback = null, bool autoNormalize = false) {
            Transition = transition;
            Instant = instant;
            DoneCallback = doneCallback;
            AutoNormalize = autoNormalize;
        }
    }

    /// <summary>
    /// Manages fade transitions between menus and scenes
    /// </summary>
    [MonoDoc ("Manages fade transitions between menus and scenes")]
    public class ScreenTransitioner : MonoBehaviour, EventListener<ScreenTransition> {

        [Tooltip("Defines data about each transition type")]
        public TransitionMap[] maps;

        /// <summary>
        /// Transition to play when the scene is loaded
        /// </summary>
        [Tooltip("Transition to play when the scene is loaded")]
        public float startTransition = 1;

        public float startGoal = 0;
        public Color color = Color.black;

        [Tooltip("GUI depth")] public int depth;

        private float goal;
        private bool changing;
        private ScreenTransition currentScreenTransition;
        private TransitionMap currentMap;

        private float transition;

        private Texture2D transitionTexture;
        private GUIStyle transitionStyle;

        private void Awake() {
            EventManager.RegisterListener<ScreenTransition>(this);
            transition = startTransition;
            goal = startGoal;
            // Setting changing here makes every scene open with a fade from startTransition to
            // startGoal, for example from opaque 1 to clear 0.
            changing = true;
            transitionTexture = new Texture2D(1, 1);
            transitionStyle = new GUIStyle();
        }

        public void HandleEvent(ScreenTransition evt) {
            var foundMap = false;
            // The first map with a matching transition wins; later duplicates are ignored.
            foreach (var map in maps) {
                if (map.transition == evt.Transition) {
                    goal = map.value;
                    currentMap = map;
                    foundMap = true;
                    break;
                }
            }

            if (!foundMap) {
                Debug.LogError("No mapping for transition value: " + evt.Transition);
                return;
            }
            if (evt.Instant) {
                // An instant change sets the alpha directly and leaves changing as it was. The
                // callback and auto-normalize therefore run only if a fade is already in progress
                // for Update to finish.
                transition = goal;
            } else {
                changing = true;
            }
            currentScreenTransition = evt;
        }

        private void Update() {

            if (!changing) {
                return;
            }
            // Before any event arrives, the opening fade uses the first map's speed, so maps needs
            // at least one entry.
            var speed = currentMap == null ? maps[0].speed : currentMap.speed;
            // Lerping by a fraction of the remaining gap gives an ease-out that never lands
            // exactly, hence the 0.001 threshold. For example, speed 2 at 0.016 s moves about 3%
            // of the gap per frame.
            transition = Mathf.Lerp(transition, goal, Time.unscaledDeltaTime * speed);
            if (Mathf.Abs(transition - goal) < 0.001f) {
                changing = false;
                if (currentScreenTransition != null) {
                    if (currentScreenTransition.DoneCallback != null) {
                        currentScreenTransition.DoneCallback();
                    }
                    if (currentScreenTransition.AutoNormalize) {
                        // This is called directly, not through the EventManager, and starts a
                        // non-instant fade to the NORMAL mapping.
                        HandleEvent(new ScreenTransition(TransitionValue.NORMAL, false, null, false));
                    }
                }
            }
        }

        private void OnGUI() {
            GUI.depth = depth;
            // The overlay is a single pixel stretched as the background of a screen-sized GUI box,
            // so rewriting that pixel sets the fade color and alpha.
            transitionTexture.SetPixel(0, 0, new Color(color.r, color.g, color.b, transition));
            transitionTexture.Apply();
            transitionStyle.normal.background = transitionTexture;

            var r = new Rect(0, 0, Screen.width, Screen.height);
            GUI.Box(r, GUIContent.none, transitionStyle);
        }
    }

    [Serializable]
    public class TransitionMap {

        public TransitionValue transition;
        public float value;
        public float speed;
    }
}
