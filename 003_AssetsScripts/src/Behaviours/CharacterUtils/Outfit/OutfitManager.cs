/*
 * Applies an outfit by instantiating each clothing prefab into ClothingManager and recolouring the
 * character's materials. It remembers the outfit so it can be copied to a new body when a
 * RagdollEvent arrives.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Clothing;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Outfit
{
	[RequireComponent(typeof(ClothingManager))]
	public class OutfitManager : MonoBehaviour, EventListener<RagdollEvent>
	{
		public Renderer characterRenderer;

		private ClothingManager clothingManager;
		private CharacterOutfit currentOutfit;

		void Start()
		{
			// ApplyOutfit may run before Unity calls Start; this guard keeps the later call from
			// registering the listener a second time.
			if (clothingManager != null)
			{
				return;
			}

			clothingManager = GetComponent<ClothingManager>();

			EventManager.RegisterListener<RagdollEvent>(this, gameObject);
		}

		public void ApplyOutfit(CharacterOutfit outfit)
		{
			if (clothingManager == null)
			{
				Start();
			}

			foreach (OutfitClothing clothing in outfit.clothing)
			{
				ClothingArticle newArticle = clothing.prefab.CreateInstance<ClothingArticle>(true);

				if (clothing.textureOverride)
				{
					// Only the first Renderer found in the article's children gets the texture.
					newArticle.GetComponentInChildren<Renderer>().material.mainTexture = clothing.textureOverride;
				}

				clothingManager.SetClothing(newArticle);
			}

			foreach (MaterialColorOverride overrideCol in outfit.characterColours)
			{
				characterRenderer.materials[overrideCol.material].SetColor(overrideCol.key, overrideCol.colour);
			}

			currentOutfit = outfit;
		}

        public void HandleEvent(RagdollEvent evt)
	    {
            OutfitManager newManager = evt.NewBody.GetComponent<OutfitManager>();

            // The new body's manager may not have started yet, and ApplyOutfit initialises it.
            // Without an applied outfit, nothing is copied.
            if (currentOutfit != null) newManager.ApplyOutfit(currentOutfit);
	    }
	}
}
