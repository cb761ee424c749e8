/*
 * Hands this GameObject and the skeleton root's transform to SkinnedMeshTools.AddSkinnedMeshTo and
 * returns whatever object it gives back, which ClothingManager stores for the slot.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing.ArticleTypes
{
  [MonoDoc("Clothing that is applied to a character's entire skeleton, and will animate weighted vertecies with bones. Must use a SkinnedMeshRenderer.")]
  public class SkinnedMeshClothing : ClothingArticle
  {
    public override GameObject ApplyToCharacter(GameObject character, GameObject skeletonRoot)
    {
      GameObject smr = gameObject;
      return SkinnedMeshTools.AddSkinnedMeshTo(smr, skeletonRoot.transform);
    }
  }
}
