/*
 * Extends the skinned decals base class, overriding its renderer factory so the component it
 * attaches is a DS_SkinnedDecalsMeshRenderer.
 */
using UnityEngine;

public class DS_SkinnedDecals : Edelweiss.DecalSystem.SkinnedDecals
{
	protected override Edelweiss.DecalSystem.SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
	{
		return a_GameObject.AddComponent<DS_SkinnedDecalsMeshRenderer>();
	}
}
