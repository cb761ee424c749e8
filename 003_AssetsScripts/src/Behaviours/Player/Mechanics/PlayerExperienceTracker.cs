/*
 * Tracks saved magic experience and turns it into unlocked elements, in the order SpellDefinitions
 * returns them. Experience is spent down the element list, with each element costing its
 * upgradeExperienceCost. The first element not affordable is the upcoming one, and the leftover
 * experience drives the radial progress bar. AddExperience saves the total, writes newly reached
 * elements to the save, fires ReloadSpells, shows the acquired popup and updates the preview icon.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Behaviours.UI.Other;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	public class PlayerExperienceTracker : MonoBehaviour
	{
		private const string SAVE_KEY = "magic-experience";
		public Texture2D     completedIcon;

		private RadialGUI progressBar;

		private int  currentExperience;
		/// <summary>
		/// Index of the next element to unlock; it equals elements.Length once all elements are
		/// unlocked.
		/// </summary>
		private int  upcomingElement;

		private ElementDefinition[] elements;

		[Tooltip("Pressing this key unlocks all elements")]
		public KeyCode elementUnlockKey = KeyCode.L;
		public bool    allowCheats;

		private void Start()
		{
			//Load from save
			if ( PlayerSave.HasCustom( SAVE_KEY ) )
				currentExperience = PlayerSave.ReadCustom<int>( SAVE_KEY );

			progressBar = GlobalRequirements.Instance.nextElementProgress;
			elements    = SpellDefinitions.GetAllDefinitions();

			UpdateElements();
			setIcon(upcomingElement);
		}

		public void Update()
		{
			if (allowCheats && UnityEngine.Input.GetKeyDown(elementUnlockKey))
			{
				// Adds exactly the cost of each remaining element until upcomingElement reaches
				// the end.
				while (upcomingElement < elements.Length)
				{
					AddExperience(elements[upcomingElement].upgradeExperienceCost);
				}
			}
		}

		private void setIcon(int element)
		{

			Texture2D icon;
			// An index equal to the length means every element is unlocked, so the completed icon
			// is shown instead.
			if (element == elements.Length)
			{
				icon = completedIcon;
			}
			else
			{
				icon = elements[element].icon;
			}

			Sprite newSprite = Sprite.Create(icon,
				new Rect(0.0F, 0.0F, icon.width, icon.height),
				new Vector2(0.5F, 0.5F));
			GlobalRequirements.Instance.nextElementPreview.sprite = newSprite;

		}

		/// <summary>
		/// Register the addition of experience points
		/// </summary>
		public void AddExperience(int amount)
		{
			// Once all elements are unlocked, further experience is neither added nor saved.
			if ( upcomingElement >= elements.Length )
				return;

			currentExperience += amount;

			//Save
			PlayerSave.WriteCustom(SAVE_KEY, currentExperience);

			int prevUpcomingElement = upcomingElement;
			if (UpdateElements())
			{
				//Write the newly acquired elements to the save
				for (int i = prevUpcomingElement; i < upcomingElement; i++)
					PlayerSave.WriteAcquiredElement( elements[i].elementName, true );

				//Reload spells in menu and game
				EventManager.Trigger(new ReloadSpells());

				GlobalRequirements.Instance.elementAcquiredPopup.SetActive(true);

				//Update UI
				setIcon(upcomingElement);
			}
		}

		/// <summary>
		/// Recalculate the upcoming element from the current experience and the cost of the elements
		/// </summary>
		/// <returns>True elements were updated</returns>
		private bool UpdateElements()
		{
			//Calculate new element
			int experience = currentExperience;

			int prevUpcomingElement = upcomingElement;
			upcomingElement         = 0;
			// Recomputed from zero each time. With costs 10, 20, 30 and 25 experience, 10 is spent
			// on element 0, and the remaining 15 is less than 20, so upcomingElement is 1 and the
			// bar fills to 15/20 = 0.75.
			while (elements[upcomingElement].upgradeExperienceCost <= experience)
			{
				experience -= elements[upcomingElement].upgradeExperienceCost;
				upcomingElement++;

				if (upcomingElement == elements.Length)
				{
					progressBar.setFill(1f);
					return upcomingElement > prevUpcomingElement;
				}
			}
			progressBar.setFill((float)experience/elements[upcomingElement].upgradeExperienceCost);

			return upcomingElement > prevUpcomingElement;
		}
	}
}
