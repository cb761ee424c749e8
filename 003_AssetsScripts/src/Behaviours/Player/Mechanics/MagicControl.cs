/*
 * Keeps the player's loaded spells and turns spell input events into calls on Magic and MagicGUI.
 * CreateSpells clears the old spells, broadcasts LoadSpells, stores one icon array per non-empty
 * element list, sizes the GUI to the longest list and selects spell 0. Cast events map DOWN, HOLD
 * and UP onto begin, continuous and end casting. Select events go through SelectSpell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Other.Spells.Definition;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	[RequireComponent(typeof(MagicGUI))]
	[MonoDoc("Manages player magic, including spell loading, GUI, and camera.")]
	[RequireComponent(typeof(Magic))]
	public class MagicControl : MonoBehaviour, EventListener<SpellCastInput>, EventListener<SpellSelectInput>
	{
		private Magic         magic;
		private MagicGUI      gui;
		private List<Texture2D[]> availableSpells;
		/// <summary>
		/// Guards Start so that CreateSpells can run it early when called before Unity's own Start;
		/// the later call from Unity then returns at once.
		/// </summary>
		private bool          started;

		public AudioClip selectSpellUpAudio;
		public AudioClip selectSpellDownAudio;

		/// <summary>
		/// Stays -1 until a spell is selected, so the first switch to spell 0 counts as moving up
		/// and picks selectSpellUpAudio.
		/// </summary>
		private int       currentSpellNum = -1;

		private void Start()
		{
			if (started) return;
			started = true;

			magic           = GetComponent<Magic>();
			gui             = GetComponent<MagicGUI>();
			availableSpells = new List<Texture2D[]>();

			EventManager.RegisterListener(this as EventListener<SpellSelectInput>, gameObject);
			EventManager.RegisterListener(this as EventListener<SpellCastInput>, gameObject);
		}

		public void DestroySpells()
		{
			magic.DestroySpells();
			availableSpells.Clear();
			gui.DestroyIcons();
		}

		/// <param name="spells">A list of lists of elements. For example, there can be 3 lists, and spell selction
		/// guis, which have 3 types of select possible element. This means that the GUI should only display 3
		/// elements.</param>
		public void CreateSpells(List<List<ElementDefinition>> spells, IEventListener dontCallSelf)
		{
			if (!started) Start();

			DestroySpells();

			int maxElements = 0;

			EventManager.Trigger(new LoadSpells(spells), gameObject, dontCallSelf);

			foreach (List<ElementDefinition> currentSpell in spells)
			{
				if (currentSpell.Count < 1)
					continue;

				if (currentSpell.Count > maxElements)
					maxElements = currentSpell.Count;

				//Load icons
				availableSpells.Add(currentSpell.Select(element => element.icon).ToArray());
			}

			gui.CreateIcons(maxElements);

			if (availableSpells.Count > 0)
			{
				// allowSelectCurrent is true, so spell 0 is selected even if Magic already has it
				// current, and no switch sound plays on load.
				SelectSpell(0, true, false);
			}
		}

		/// <summary>
		/// Sent when player's magic is being controlled
		/// </summary>
		public void HandleEvent(SpellCastInput evt)
		{
			switch (evt.Type)
			{
				case MagicInputType.DOWN:
					magic.CastBeginDirection(evt.AimDirection);
					break;
				case MagicInputType.HOLD:
					magic.ContinuousCastDirection(evt.AimDirection);
					break;
				case MagicInputType.UP:
					magic.CastEnd();
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Sent when user switches to a different spell
		/// </summary>
		public void HandleEvent(SpellSelectInput evt)
		{
			SelectSpell(evt.Set, evt.AllowSelectCurrent, evt.PlaySwitchAudio);
		}

		public void SelectSpell(int num, bool allowSelectCurrent, bool switchSoud)
		{
			// Magic decides whether the index is accepted; when it refuses, the sound,
			// currentSpellNum and icons all stay unchanged.
			if ( !magic.SelectSpell(num, allowSelectCurrent) ) return;

			if (switchSoud)
			{	
				// Compares against the previous index: going from 2 to 3 plays the up clip, while
				// going from 3 to 2, or reselecting 3, plays the down clip.
				AudioClip clip = num > currentSpellNum ? selectSpellUpAudio : selectSpellDownAudio;

				AudioSource.PlayClipAtPoint(clip, Vector3.zero);
			}

			currentSpellNum = num;

			Texture2D[] icons = availableSpells[num];
			gui.SelectSpell(icons);
		}

		public int GetCurrentSpellNum()
		{
			return currentSpellNum;
		}
	}
}
