/*
 * Steps a spritesheet material through a columns-by-rows grid at framesPerSecond by changing the
 * main texture offset from a coroutine. With scriptControl the object starts hidden, and Play runs
 * the frames once or in a loop.
 */
using System.Collections;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Effects
{
  [MonoDoc("Animates a texture-based spritesheet")]
  public class AnimateTiledTexture : MonoBehaviour
  {
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 10.0f;
    [Tooltip("Texture will not play until called by a script")]
    public bool scriptControl;

    private bool loop;
    private int index;


    private void Start()
    {
      if (!scriptControl)
        StartCoroutine(UpdateTiling());
      else
      {
        index--;
        gameObject.SetActive(false);
      }
      Vector2 size = new Vector2(1.0f / columns, 1.0f / rows);
      renderer.material.SetTextureScale("_MainTex", size);
    }

    private IEnumerator UpdateTiling()
    {
      while (true)
      {
        if(index >= rows*columns)
        {
          // A one-shot script-driven run ends by hiding the object after the last frame; otherwise
          // playback wraps to frame 0.
          index = scriptControl && !loop ? -1 : 0;
          if (scriptControl && !loop)
          {
            gameObject.SetActive(false);
            break;
          }
        }

        // Example with 2 columns and 2 rows: index 3 gives x = 1.5 - 1 = 0.5 and y = 1 / 2 = 0.5,
        // the fourth tile.
        Vector2 offset = new Vector2((float)index / columns - (index / columns), //x index
                                                 (float)(index / columns) / rows); //y index

        renderer.material.SetTextureOffset("_MainTex", offset);

        //move to next index
        index++;

        yield return new WaitForSeconds(1.0f / framesPerSecond);
      }
    }

    public void Play(bool loopPlay)
    {
      if (!scriptControl) return;
      index = 0;
      gameObject.SetActive(true);
      loop = loopPlay;
      StopAllCoroutines();
      StartCoroutine(UpdateTiling());
    }
  }
}
