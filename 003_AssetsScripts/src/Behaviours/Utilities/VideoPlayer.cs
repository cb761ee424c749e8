/*
 * Shows an image sequence on a UI Image as a looping animation. PlayVideo decodes every TextAsset
 * under a Resources folder into a sprite, shows the first one and activates baseObject. Update
 * then steps to the next frame each framePeriod of unscaled time and wraps back to zero. EndVideo
 * hides baseObject and destroys the sprites and textures that PlayVideo created.
 */
using System.Linq;
using Assets.Scripts.Other.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Behaviours.Utilities
{
    [RequireComponent(typeof (Image))]
    [MonoDoc("Plays video from sequences of images")]
    public class VideoPlayer : MonoBehaviour
    {
        private Sprite[] frames;
        public GameObject baseObject;

        private float nextPic;

        public int counter;
        private Image image;

        private float framePeriod;

        /// <summary>
        /// All textures (frames) should be preloaded into a map at: "Resources/[folderPath]/[graphic]"
        /// Frames should be numbered in sequential order (as ints, strings, naturally, doesn't matter)
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="framerate"></param>
        public void PlayVideo(string folderPath, int framerate)
        {
            image = GetComponent<Image>();

            // Frames are stored as raw image bytes in TextAssets, in the order LoadAll returns
            // them; Texture2D.LoadImage resizes the 0x0 texture to the decoded image.
            TextAsset[] loadedFrames = Resources.LoadAll<TextAsset>(folderPath);

            frames = new Sprite[loadedFrames.Length];

            for(int i=0; i< loadedFrames.Length; i++)
            {
                Texture2D frameTexture = new Texture2D(0, 0);
                frameTexture.LoadImage(loadedFrames[i].bytes);

                Rect frameRect = new Rect(0, 0, frameTexture.width, frameTexture.height);
                Sprite frameSprite = Sprite.Create(frameTexture, frameRect, Vector2.zero);

                frames[i] = frameSprite;
            }

            image.sprite = frames[0];
            baseObject.SetActive(true);

            counter = 0;
            // For example, a framerate of 25 gives 0.04 seconds per frame.
            framePeriod = 1f/framerate;
        }

        public void EndVideo()
        {
            baseObject.SetActive(false);

            foreach(Sprite frame in frames)
            {
                Destroy(frame.texture);
                Destroy(frame);
            }
        }

        void Update()
        {
            // Unscaled time keeps the video running while Time.timeScale is zero or slowed.
            if (Time.unscaledTime > nextPic)
            {
                nextPic = Time.unscaledTime + framePeriod;
                counter++;

                if(counter >= frames.Length)
                {
                    counter = 0;
                }

                image.sprite = frames[counter];
            }
        }
    }
}
