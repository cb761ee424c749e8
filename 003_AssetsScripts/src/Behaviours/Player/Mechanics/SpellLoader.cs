using System.Collections.Generic;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells.Definition;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	[RequireComponent(typeof(MagicControl))]
	[MonoDoc("Trigger MagicControl to load spells from the local player save file")]
	[SetActiveWhenTheirs(false)]
	public class SpellLoader : MonoBehaviour
	{

		private void Start()
		{
			// Each inner list is one launch method, read from the local player save.
			List<List<string>> names = PlayerSave.GetSpellNames(); //Each list of string represents a different launch method


			//Load List of lists of element names into list of lists of element instances from serialized file
			List<List<ElementDefinition>> loadedElements = SpellDefinitions.LoadSelectDefinitions(names);

			 // ReSharper disable once ArrangeThisQualifier
			GetComponent<MagicControl>().CreateSpells(loadedElements, null);
		}
	}
}
