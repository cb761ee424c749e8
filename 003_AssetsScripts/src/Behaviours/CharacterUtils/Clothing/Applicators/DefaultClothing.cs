/*
 * Dresses the character once at start. Each prefab in clothing is instantiated through an
 * extension method and passed to ClothingManager.SetClothing, so a later entry of the same type
 * replaces an earlier one.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing.Applicators
{
  [RequireComponent(typeof(ClothingManager))]
  [MonoDoc("Allows clothing to be applied to a character as soon as the game is started")]
  public class DefaultClothing : MonoBehaviour
  {
    public GameObject[] clothing;

    private void Start()
    {
      ClothingManager manager = GetComponent<ClothingManager>();
      foreach (GameObject article in clothing)
      {
        ClothingArticle instance = article.CreateInstance<ClothingArticle>(true);
        manager.SetClothing(instance);
      }
    }
  }
}
