/*
 * Inherits all behavior of the skinned decal projector group and adds no members.
 */
using UnityEngine;

public class DS_SkinnedDecalProjectorGroup : Edelweiss.DecalSystem.SkinnedDecalProjectorGroup
{
}
