/*
 * Inherits all behavior of the decals mesh renderer and adds no members.
 */
using UnityEngine;

public class DS_DecalsMeshRenderer : Edelweiss.DecalSystem.DecalsMeshRenderer
{

}
