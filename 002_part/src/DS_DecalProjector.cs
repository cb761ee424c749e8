/*
 * Inherits all behavior of the decal projector component and adds no members.
 */
using UnityEngine;

public class DS_DecalProjector : Edelweiss.DecalSystem.DecalProjectorComponent
{

}
