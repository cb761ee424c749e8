/*
 * Scales a textured mesh so its width spans the camera's view horizontally and its height follows
 * the texture's aspect ratio. The result is then passed to the effects camera. The size is
 * computed once in Start and again whenever the screen width or height changes by more than one
 * pixel.
 */
namespace Assets.Scripts.Behaviours.UI.Menus
{
    using System;
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [MonoDoc("Scales a gameObject to fill the viewport, maintaining aspect ratio of texture"), RequireComponent(typeof(MeshRenderer))]
    public class Background : MonoBehaviour
    {
        public Camera cam;
        public EffectsCam effects;

        private Texture texture;
        private Vector2 textureSize;
        private Vector2 prevScreenDims;

        private void Start()
        {
            MeshRenderer rend = this.GetComponent<MeshRenderer>();
            this.texture = rend.material.mainTexture;
            this.textureSize = new Vector2(this.texture.width, this.texture.height);
            this.CalculateSize();
            this.prevScreenDims = new Vector2(Screen.width, Screen.height);
        }

        private void Update()
        {
            float oldWidth = this.prevScreenDims.x;
            float oldHeight = this.prevScreenDims.y;
            float newWidth = Screen.width;
            float newHeight = Screen.height;

            if (Math.Abs(oldWidth - newWidth) > 1 || Math.Abs(oldHeight - newHeight) > 1)
                this.CalculateSize();

            // The dimensions are stored every frame, so the test always compares with the previous
            // frame's size.
            this.prevScreenDims.x = newWidth;
            this.prevScreenDims.y = newHeight;
        }

        private void CalculateSize()
        {
            Vector3 scale = Vector3.one;
            // Height relative to width comes from the texture: a 1024x512 texture gives y 0.5.
            scale.y = 1 / (this.textureSize.x / this.textureSize.y);

            Vector3 position = this.transform.position;
            // Measures how many pixels one world unit at the object's position covers, treating
            // the mesh as one unit wide at scale one.
            float min = this.cam.WorldToScreenPoint(new Vector3(position.x - 0.5f, position.y, position.z)).x;
            float max = this.cam.WorldToScreenPoint(new Vector3(position.x + 0.5f, position.y, position.z)).x;
            float width = max - min;
            float multiplier = width / Screen.width;

            // Dividing by the covered fraction of the screen stretches that unit to full width. A
            // unit covering 480 of 1920 pixels gives 0.25, so (1,0.5,1) becomes (4,2,4).
            this.transform.localScale = scale / multiplier;
            this.effects.SetDimensions(this.transform.position, this.transform.localScale.y);
        }
    }
}
