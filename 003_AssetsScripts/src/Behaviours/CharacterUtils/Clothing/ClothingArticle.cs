/*
 * Base for a clothing piece: each subclass decides how ApplyToCharacter attaches it and which
 * GameObject to return.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing
{
  public abstract class ClothingArticle : MonoBehaviour
  {
    [Tooltip("What slot this article of clothing will fill. A character can only have each slot occupied by one article at a time.")]
    public ClothingType type;

    public abstract GameObject ApplyToCharacter(GameObject character, GameObject skeletonRoot);
  }
}
