/*
 * Rebuilds the player's spells from the spell panel when the game resumes, but only if one of the
 * watched buttons was clicked in the meantime. Start finds the player's MagicControl, registers
 * for GameResumed and observes every listed button. Clicked only sets a flag, and HandleEvent
 * consumes it. UpdateSpells collects the element names of each ElementCollection in the panel and
 * passes the loaded definitions to MagicControl.CreateSpells.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.PauseGUI.Events;
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Behaviours.UI.Framework;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellBuilding
{
	[MonoDoc("If the spell build has been changed after resuming the game, current spells will be destroyed and replaced by the new ones")]
	public class LiveSpellBuilding : MonoBehaviour, EventListener<GameResumed>, ButtonObserver
	{
		[Tooltip("If these buttons are clicked, spells will be refreshed upon exit")]
		public Subject[] buttons;
		public ItemList spellPanel;

		private MagicControl magicControl;
		private bool changed; // lazily change

		private void Start()
		{
			magicControl = GlobalRequirements.Instance.Player.GetComponent<MagicControl>();
			EventManager.RegisterListener(this);

			foreach (var button in buttons)
			{
				button.AddObserver(this);
			}
		}

		public void HandleEvent(GameResumed evt)
		{
			if (changed)
			{
				UpdateSpells();
			}
			// The flag is cleared on every resume, so a later resume with no clicks leaves the
			// current spells in place.
			changed = false;
		}

		public void Clicked(Button button)
		{
			changed = true;
		}

		public void MouseEnter(Button button)
		{
		}

		public void MouseExit(Button button)
		{
		}

		private void UpdateSpells()
		{
			// get the elements that have been crafted in the spell panel
			var elements = new List<List<string>>();
			foreach (var listable in spellPanel)
			{
				// Panel entries that are not ElementCollection add no list, so the outer list only
				// holds crafted collections, in panel order.
				var collection = listable as ElementCollection;
				if (collection == null)
				{
					continue;
				}

				var elementNames = collection.GetElements().Select(e => e.GetName()).ToList();
				elements.Add(elementNames);
			}

			var spells = SpellDefinitions.LoadSelectDefinitions(elements);
			// The second argument is passed as null here.
			magicControl.CreateSpells(spells, null);
		}
	}
}
