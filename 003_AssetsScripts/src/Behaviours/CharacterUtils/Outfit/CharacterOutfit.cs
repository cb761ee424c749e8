/*
 * Asset data for an outfit: clothing prefabs with optional textures, and colour overrides for
 * character materials.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Outfit
{
	public class CharacterOutfit : ScriptableObject
	{
		public OutfitClothing[] clothing;
		public MaterialColorOverride[] characterColours;
	}

	[System.Serializable]
	public class OutfitClothing
	{
		public GameObject prefab;
		public Texture textureOverride;
	}

	[System.Serializable]
	public class MaterialColorOverride
	{
		/// <summary>
		/// Index into the character renderer's materials; key is the shader property that SetColor
		/// writes.
		/// </summary>
		public int material;
		public string key;
		public Color colour;
	}
}
