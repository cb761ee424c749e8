/*
 * Connects the spell-crafting panels to a SpellBuilder, and recreates that builder from the saved
 * acquired elements at start and on each ReloadSpells event. The spell button edits the selected
 * spell when the spell panel's selection is an ElementCollection, and otherwise makes a new one.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.UI;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellBuilding
{
	[MonoDoc("Manages player spell crafting GUI")]
    public class SpellBuildManager : MonoBehaviour, EventListener<ReloadSpells>, ButtonObserver
	{
		public int spellSlots = 5;
		public ItemList elementPanel;
		public ItemList buildPanel;
		public ItemList spellPanel;
		public Subject spellButton;
		private SpellBuilder builder;

		private void Start()
		{
			spellButton.AddObserver(this);
			// The event argument is not read, so passing null builds the first builder before any
			// click or event arrives.
			HandleEvent(null);
			EventManager.RegisterListener(this);
		}

		public void Clicked(Button button)
		{
			if (spellPanel.GetSelected() is ElementCollection)
			{
				builder.EditSpell();
			}
			else
			{
				builder.MakeSpell();
			}
		}

		public void MouseEnter(Button button)
		{
		}

		public void MouseExit(Button button)
		{
		}

		public void HandleEvent(ReloadSpells evt)
		{
			var elements = PlayerSave.GetAcquiredElements();
			// Replaces the previous builder, so later clicks act on the freshly loaded element
			// set.
			builder = new SpellBuilder(elements, elementPanel, buildPanel, spellPanel, spellSlots);
		}
	}
}
