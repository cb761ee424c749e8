/*
 * Maps each ClothingType to a mount transform set in the inspector. GetMountPoint returns the
 * first matching entry, throwing when the array is empty and, through First, when no entry has
 * that type.
 */
using System;
using System.Linq;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Clothing
{
  [MonoDoc("A list of transforms that clothing can be mounted to.")]
  public class ClothingMountList : MonoBehaviour
  {
    [Tooltip("Physics bones should be parented to a non-moving organization object")]
    public Transform physicsMountPoint;

    public MountPoint[] mountPoints;

    public Transform GetMountPoint(ClothingType type)
    {
      if (!mountPoints.Any()) throw new InvalidOperationException("No mount points defined");
      return mountPoints.First(mp => mp.type == type).mount;
    }
  }

  [Serializable]
  public class MountPoint
  {
    public ClothingType type;
    public Transform mount;
  }
}
