/*
 * Extends the decals base class so that the renderer component it adds to a game object is a
 * DS_DecalsMeshRenderer.
 */
using UnityEngine;

public class DS_Decals : Edelweiss.DecalSystem.Decals
{
	protected override Edelweiss.DecalSystem.DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject)
	{
		return a_GameObject.AddComponent<DS_DecalsMeshRenderer>();
	}
}
