/*
 * Draws a framed rectangle from its GUITransform. An optional background is stretched over the
 * area. One edge strip texture is then reused for all four sides by rotating it 0, 90, 180 and 270
 * degrees, with an optional corner texture after each side. pixelInset pulls the strips and
 * corners inward over the panel's border.
 */
namespace Assets.Scripts.Behaviours.UI.Framework
{
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [MonoDoc("An empty rectangle that can have other GUIObjects as children."), NearObsolete("System will be replaced by uGUI")]
    public class Panel : GUIObject
    {
        public Texture2D background, edge, corner;
        public int pixelInset;

        protected override void OnGUIProtected()
        {
            Vector2 pos = this.gTransform.GetPixelPosition();
            Vector2 size = this.gTransform.GetPixelDimensions();

            // make sure edges line up okay
            pos.x = Mathf.RoundToInt(pos.x);
            pos.y = Mathf.RoundToInt(pos.y);
            size.x = Mathf.RoundToInt(size.x);
            size.y = Mathf.RoundToInt(size.y);

            // draw background
            if (this.background != null)
            {
                Rect backgroundRect = new Rect(pos.x, pos.y, size.x, size.y);
                GUI.DrawTexture(backgroundRect, this.background);
            }

            // draw edges
            if (this.edge != null)
            {
                // TOP EDGE
                Rect topEdgeRect = new Rect(pos.x, pos.y - this.edge.height + this.pixelInset, size.x, this.edge.height);
                // The strip sits above the panel and overlaps it by pixelInset: with edge height 8
                // and inset 2, it spans pos.y-6 to pos.y+2.
                this.DrawEdge(topEdgeRect, 0f);


                // RIGHT EDGE
                Rect rightEdgeRect = new Rect(pos.x + size.x + this.edge.height - this.pixelInset - 0.5f,
                                                    pos.y - 1, size.y, this.edge.height);
                // Rotating 90 degrees about the rect's top-left turns its width into the vertical
                // run, hence the width of size.y. As on every side, the strip's top row stays on
                // the outer side.
                this.DrawEdge(rightEdgeRect, 90);


                // BOTTOM EDGE
                Rect botEdgeRect = new Rect(pos.x + size.x - 1, pos.y + size.y + this.edge.height - this.pixelInset - 1, size.x, this.edge.height);
                this.DrawEdge(botEdgeRect, 180);

                // LEFT EDGE
                Rect leftEdgeRect = new Rect(pos.x - this.edge.height + this.pixelInset - 0.5f, pos.y + size.y, size.y, this.edge.height);
                this.DrawEdge(leftEdgeRect, 270);
            }
        }

        private void DrawEdge(Rect rect, float angle)
        {
            Matrix4x4 oldMatrix = GUI.matrix;

            // Rotation is about the rect's own top-left corner, so each rect's x and y give where
            // that side starts after turning.
            GUIUtility.RotateAroundPivot(angle, new Vector2(rect.x, rect.y));

            GUI.DrawTexture(rect, this.edge);

            if (this.corner != null)
            {
                // CORNER
                rect.x += rect.width;
                // The corner goes at the far end of the strip in the same rotated frame, pulled
                // back by pixelInset, so each side ends in one corner.
                rect.x -= this.pixelInset;
                rect.width = this.corner.width;
                rect.height = this.corner.height;
                GUI.DrawTexture(rect, this.corner);
            }

            // Restoring the matrix keeps the rotation from affecting anything drawn afterwards.
            GUI.matrix = oldMatrix;
        }
    }
}
