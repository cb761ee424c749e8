/*
 * Base for the immediate-mode GUI components. Start and OnGUI resolve the GUITransform on the same
 * GameObject before handing over to the subclass's StartProtected and OnGUIProtected. OnGUI
 * applies this object's depth and skin before that hand-over. If the transform is missing, Start
 * skips StartProtected entirely, while OnGUI warns, retries the lookup and skips drawing for that
 * pass.
 */
namespace Assets.Scripts.Behaviours.UI
{
    using Assets.Scripts.Other.Attributes;
    using Framework;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI"), RequireComponent(typeof(GUITransform)), ExecuteInEditMode, MonoDoc("GUIObjects can be placed on screen and linked to each other through parent-child relationships.")]
    public class GUIObject : MonoBehaviour
    {
        [Tooltip("GUI elements drawn with lower depth values will appear on top of elements with higher values (ie, you can think of the depth as 'distance' from the camera).")]
        public int depth;
        public GUISkin skin;

        protected GUITransform gTransform;

        private bool onGuiCalled;

        public GUITransform GTransform
        {
            // Looks up the GUITransform on first use and caches it, so other code can read it
            // before Start.
            get { return this.gTransform ?? (this.gTransform = this.GetComponent<GUITransform>()); }
        } 

        private void Start()
        {
            if (this.gTransform == null) this.gTransform = this.GetComponent<GUITransform>();
            if (this.gTransform == null)
            {
                Debug.LogWarning(this.gameObject.name + " did not have a GUI Transform");
                return;
            }

            this.StartProtected();
        }

        [NeverProfileMethod]
        public void OnGUI()
        {
            // Depth and skin are set before every draw because GUI.depth and GUI.skin are global
            // GUI state.
            GUI.depth = this.depth;
            GUI.skin = this.skin;

            if (this.gTransform == null)
            {
                Debug.LogWarning(this.gameObject.name + " did not have a GUI Transform");
                this.gTransform = this.GetComponent<GUITransform>();
                return;
            }

            this.OnGUIProtected();
        }

        protected virtual void StartProtected()
        {
        }

        protected virtual void OnGUIProtected()
        {
        }
    }
}
