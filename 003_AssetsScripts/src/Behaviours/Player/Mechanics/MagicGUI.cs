/*
 * Draws one HUD icon per element of the selected spell under a "Spell Icons" object parented to
 * the player HUD. CreateIcons instantiates a fixed row of slots, SelectSpell fills the first slots
 * with textures and hides the rest, and DestroyIcons removes the slot objects. Each public method
 * does nothing while the component is disabled.
 */
using System.Collections.Generic;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.UI;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	[NearObsolete("Function will be replaced by uGUI system")]
	[SetActiveWhenTheirs(false)]
	public class MagicGUI : TNBehaviour
	{
		public GameObject iconPrefab;

		private Transform hudParent;
		private Transform iconParent;
		private bool      started;

		private Image[] currentElementImages;

		private void Start()
		{
			if (started) return;
			started = true;

			hudParent  = GlobalRequirements.Instance.playerHUD;
			iconParent = new GameObject("Spell Icons").transform;
			iconParent.parent = hudParent;
		}

		public void CreateIcons(int maxElements)
		{
			if (!enabled) return;

			if (!started)
				Start();


			var makeImages = new List<Image>();
			for (int i = 0; i < maxElements; i++)
			{
				makeImages.Add(MakeElementImage(iconPrefab, i));
			}
			
			currentElementImages = makeImages.ToArray();
		}

		public void SelectSpell(Texture2D[] elementIcons)
		{
			if (!enabled) return;

			//Turn on all relevant icons
			for (int i = 0; i < elementIcons.Length; i++)
			{
				// Expects elementIcons to have no more entries than the slots made by CreateIcons.
				Image currentIcon = currentElementImages[i];
				currentIcon.gameObject.SetActive(true);
				currentIcon.image = elementIcons[i];
			}


			//Turn off all other icons
			for (int i = elementIcons.Length; i < currentElementImages.Length; i++)
			{
				currentElementImages[i].gameObject.SetActive(false);
			}
		}

		public void DestroyIcons()
		{
			if (!enabled || iconParent == null) return;

			foreach (Transform child in iconParent)
			{
				Destroy(child.gameObject);
			}
		}

		private Image MakeElementImage(GameObject prefab, int num)
		{
			var gameObject = Instantiate(prefab) as GameObject;
			if (gameObject == null)
			{
				throw new System.NullReferenceException("Unable to instantiate spell icon prefab");
			}

			gameObject.transform.parent = iconParent;
			var image = gameObject.GetComponent<Image>();

			//Move the object to correct X/Y position on screen
			GUITransform gTransform = image.GTransform;
			// Shrinks the icon to 80% and shifts it right by 1.2 scaled widths per slot, after a
			// leading gap of 1.44 widths. With a scaled width of 50, x is 60, so slot 0 moves by
			// 72 and slot 1 by 132.
			gTransform.userDimensions *= 0.8f;
			float x  = gTransform.userDimensions.x*1.2f;
			gTransform.userPosition.x += x*1.2f + x*num;

			return image;
		}
	}
}
