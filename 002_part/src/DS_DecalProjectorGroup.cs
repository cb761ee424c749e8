/*
 * Inherits all behavior of the decal projector group and adds no members.
 */
using UnityEngine;

public class DS_DecalProjectorGroup : Edelweiss.DecalSystem.DecalProjectorGroup
{

}
