/*
 * Inherits all behavior of the skinned decals mesh renderer and adds no members.
 */
using UnityEngine;

public class DS_SkinnedDecalsMeshRenderer : Edelweiss.DecalSystem.SkinnedDecalsMeshRenderer
{
}
