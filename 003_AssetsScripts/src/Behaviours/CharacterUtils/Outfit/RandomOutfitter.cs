/*
 * Picks one of outfits at random, jitters its colours and applies it through OutfitManager at
 * Start.
 */
using Assets.Scripts.Other.Colors;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Outfit
{
	[RequireComponent(typeof(OutfitManager))]
	public class RandomOutfitter : MonoBehaviour
	{
		public CharacterOutfit[] outfits;

		public float hueRandomness;
		public float saturationRandomness;

		void Start()
		{
			// The int overload of Random.Range excludes the upper bound, so every index is valid
			// for a non-empty array.
			int index = Random.Range(0, outfits.Length);
			// Instantiate clones the asset so the colour changes below don't alter the shared
			// outfit.
			CharacterOutfit randomOutfit = (CharacterOutfit) Instantiate(outfits[index]);

			foreach (MaterialColorOverride materialOverride in randomOutfit.characterColours)
			{
				HSLColor colour = HSLColor.FromRGBA(materialOverride.colour);
				colour.h += Random.Range(-hueRandomness, hueRandomness);
				colour.s += Random.Range(-saturationRandomness, saturationRandomness);
				materialOverride.colour = colour.ToRGBA();
			}

			OutfitManager outfitManager = GetComponent<OutfitManager>();
			outfitManager.ApplyOutfit(randomOutfit);
		}
	}
}
