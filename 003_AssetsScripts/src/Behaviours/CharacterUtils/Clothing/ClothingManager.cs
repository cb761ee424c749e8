/*
 * Tracks one applied clothing object per ClothingType. SetClothing removes and destroys whatever
 * filled the article's slot, applies the new article with root as skeleton root, and stores the
 * returned object.
 */
using System.Collections.Generic;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing
{
  /// <summary>
  /// Manages the articles of clothing on a character
  /// </summary>
  [MonoDoc("Manages application and swapping of character clothing")]
  public class ClothingManager : MonoBehaviour
  {
    public GameObject root;

    private Dictionary<ClothingType, GameObject> clothing;

    private void Start()
    {
      if (clothing == null) clothing = new Dictionary<ClothingType, GameObject>();
    }

    public void SetClothing(ClothingArticle article)
    {
      // Another component's Start can call this before this Start has run, so the dictionary is
      // created on demand.
      if (clothing == null) Start();
      if (clothing.ContainsKey(article.type) && clothing[article.type] == article.gameObject) return;
      if (clothing.ContainsKey(article.type))
        RemoveClothing(article.type);

      GameObject newClothing = article.ApplyToCharacter(gameObject, root);
      clothing.Add(article.type, newClothing);
    }

    public void RemoveClothing(ClothingType type)
    {
      GameObject removing = clothing[type];
      clothing.Remove(type);
      Destroy(removing);
    }
  }
}
