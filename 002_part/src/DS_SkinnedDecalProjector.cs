/*
 * Inherits all behavior of the skinned decal projector component and adds no members.
 */
using UnityEngine;

public class DS_SkinnedDecalProjector : Edelweiss.DecalSystem.SkinnedDecalProjectorComponent
{
}
