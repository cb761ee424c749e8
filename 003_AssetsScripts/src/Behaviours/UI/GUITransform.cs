/*
 * Computes pixel positions and sizes for a tree of GUI elements that mirrors the GameObject
 * hierarchy. A root's Start links the whole tree through StartTransform. Its Update recomputes
 * dimensions and then position from the top down each frame, so a child reads its parent's values
 * from the same pass. Sizes multiply down the chain of userDimensions, and positions add the
 * parent's pixel position plus anchor offsets. Other components read the results through
 * GetPixelRect and the two getters it uses.
 */
namespace Assets.Scripts.Behaviours.UI
{
    using System.Collections.Generic;
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.UI;
    using UnityEngine;

    [MonoDoc("A 2D transform that allows parenting to other GUITransforms."), NearObsolete("System will be replaced by uGUI"), ExecuteInEditMode]
    public class GUITransform : MonoBehaviour
    {
        public Vector2 userPosition;
        [Tooltip("Only used to show results of userPosition. Changing this value will not affect anything.")]
        public Vector2 positionResult;
        /// <summary>
        /// Converted from Vector3.one, so it starts at (1,1): the full size of the parent chain, or
        /// the whole screen for a root in RATIO mode.
        /// </summary>
        public Vector2 userDimensions = Vector3.one;
        [Tooltip("Only used to show results of userDimensions. Changing this value will not affect anything.")]
        public Vector2 dimensionsResult;
        private Vector2 pixelPosition;
        private Vector2 pixelDimensions;

        public Anchor screenAnchor;
        public Anchor objectAnchor;

        public Mode positionMode;
        public Mode dimensionsMode;

        private bool isRoot;
        private List<GUITransform> children;
        private GUITransform parent;


        public void Start()
        {
            // parent is assigned only in StartTransform, so an object counts as a root here unless
            // an ancestor's StartTransform has already linked it.
            this.isRoot = this.parent == null;

            if (this.isRoot)
            {
                this.StartTransform();

                foreach (GUITransform child in this.children)
                    child.StartTransform();
            }
        }

        public void Update()
        {
            if (this.isRoot)
            {
                this.UpdateTransform();

                foreach (GUITransform child in this.children)
                    child.UpdateTransform();
            }
        }

        private void StartTransform()
        {
            if (this.transform.parent != null)
            {
                this.parent = this.transform.parent.GetComponent<GUITransform>();
            }

            this.children = new List<GUITransform>();

            foreach (Transform t in this.transform)
            {
                if (t.parent != this.transform) continue;

                GameObject go = t.gameObject;
                GUITransform childTransform = go.GetComponent<GUITransform>();

                if (childTransform == null) continue;

                this.children.Add(childTransform);
            }

            foreach (GUITransform child in this.children)
            {
                // Children are linked and started depth-first before this object computes its
                // values. Each node therefore has its parent and children set by the time
                // UpdateTransform walks them.
                child.StartTransform();
            }

            this.UpdateTransform(); 
        }

        private void UpdateTransform()
        {
            // Dimensions come first because the object anchor offset in CalculatePosition depends
            // on this object's pixel size.
            this.CalculateDimensions();
            this.CalculatePosition();

            foreach (GUITransform child in this.children)
                child.UpdateTransform();
        }

        private void CalculatePosition()
        {
            Vector2 userOffset = new Vector2(this.userPosition.x, this.userPosition.y);

            if (this.positionMode == Mode.RATIO)
            {
                userOffset.x *= Screen.width;
                userOffset.y *= Screen.height;
            }

            Vector2 objectOffset = this.objectAnchor.Position(this.pixelDimensions);

            // Subtracting the object anchor places that point of the element, rather than its
            // top-left corner, on the target spot.
            userOffset -= objectOffset;

            // With a parent, the screen anchor is measured within the parent's size; otherwise the
            // screen overload is used. The parent's pixel position is added below to make the
            // result absolute.
            Vector2 screenPosition = this.parent ? this.screenAnchor.Position(this.parent.pixelDimensions) : this.screenAnchor.Position();

            this.pixelPosition = screenPosition + userOffset;

            if (this.parent != null)
            {
                this.pixelPosition += this.parent.pixelPosition;
            }

            this.positionResult = this.pixelPosition;
        }

        private Vector2 GetRecursiveUserDimensions()
        {
            if (this.parent == null)
                return new Vector2(this.userDimensions.x, this.userDimensions.y);

            // Sizes compound through every ancestor. A parent of (0.5,0.5) and a child of (0.5,1)
            // give (0.25,0.5), which a RATIO child on a 1920x1080 screen turns into 480x540.
            return this.MultiplyValues(this.userDimensions, this.parent.GetRecursiveUserDimensions());
        }

        private void CalculateDimensions()
        {
            Vector2 userSize = this.GetRecursiveUserDimensions();

            // Only this object's own dimensionsMode decides whether the compounded value is scaled
            // by the screen size.
            if (this.dimensionsMode == Mode.RATIO)
            {
                userSize.x *= Screen.width;
                userSize.y *= Screen.height;
            }

            this.pixelDimensions = userSize;
            this.dimensionsResult = userSize;
        }

        private Vector2 MultiplyValues(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        public Vector2 GetPixelPosition()
        {
            // Outside play mode, each query calls Update, which recomputes the tree only when this
            // object is a root. In play mode, the value comes from the last Update.
            if (!Application.isPlaying) this.Update();

            return this.pixelPosition;
        }

        public Vector2 GetPixelDimensions()
        {
            if (!Application.isPlaying) this.Update();

            return this.pixelDimensions;
        }

        public Rect GetPixelRect()
        {
            Vector2 pos = this.GetPixelPosition();
            Vector2 size = this.GetPixelDimensions();

            return new Rect(pos.x, pos.y, size.x, size.y);
        }
    }
}
