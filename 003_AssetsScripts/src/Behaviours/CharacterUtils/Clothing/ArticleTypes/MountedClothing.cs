/*
 * Attaches an article by reparenting it under the character's mount for its type, and moves any
 * physicsBones under the mount list's physicsMountPoint. It returns its own GameObject for the
 * ClothingManager to track.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing.ArticleTypes
{
  [MonoDoc("Clothing that is applied by adding it as a child to one of the character's bones. Should use a standard mesh renderer.")]
  public class MountedClothing : ClothingArticle
  {
    [Tooltip("Place all physics bones (joints) of an article here. When applied to a character, physics bones will be parented to a specific organizing transform.")]
    public Transform physicsBones;

    public override GameObject ApplyToCharacter(GameObject character, GameObject root)
    {
      ClothingMountList mounts = character.GetComponent<ClothingMountList>();
      Transform mount = mounts.GetMountPoint(type);
      Transform physicsMountPoint = mounts.physicsMountPoint;

      SetParent(transform, mount);
      if(physicsBones)
        SetParent(physicsBones, physicsMountPoint);

      return gameObject;
    }

    /// <summary>
    /// Assigning parent alone keeps the world pose, so the saved local offsets are restored to
    /// place the child relative to its new parent as it sat before.
    /// </summary>
    private void SetParent(Transform child, Transform parent)
    {
      Quaternion rotation = child.localRotation;
      Vector3 position = child.localPosition;

      child.parent = parent;

      child.localPosition = position;
      child.localRotation = rotation;
    }
  }
}
