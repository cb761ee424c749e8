using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Other.Application.Logging;

namespace Assets.Scripts.Behaviours.Spells {
	/// <summary>
	/// <para>This class holds the element definitions set in the inspector and looks them up by element name.
	/// Call the static helper methods to grab them once this object is created.
	/// </para>
	/// </summary>
	public class SpellDefinitions : MonoBehaviour {
		
		/// <summary>
		/// Set by the first Awake. Every static lookup reads it, so none may run before that Awake.
		/// </summary>
		private static SpellDefinitions instance;

		public ElementDefinition[] elementFiles;

		//Singleton design
		void Awake() {
			// A second instance only logs. The first stays registered, and the second's
			// elementFiles are never read by the lookups.
			if (instance != null) {
				Logger.Error("You can't have multiple instances of SpellDefinition!");
				return;
			}
			instance = this;
		}

		/// <summary>
		/// Gets all definitions cross sectional data. This will retrun the elements in the instance  
		/// variable.
		/// 
		/// NOTE: This value is user set in the inspector, though it may also be set in code...
		/// </summary>
		/// <returns>The all definitions.</returns>
		public static ElementDefinition[] GetAllDefinitions() {
			// Before any Awake has run, instance is null and this throws NullReferenceException.
			return instance.elementFiles;
		}

		/// <summary>
		/// Loads the select definitions based on the list given and returns a list containing all definitions
		/// selected in the given lists
		/// </summary>
		/// <returns>The select definitions.</returns>
		/// <param name="spellStrings">Spell strings.</param>
		public static List<List<ElementDefinition>> LoadSelectDefinitions(List<List<string>> spellStrings) {

			//I admit, this is a pretty verbose method, but here is the thought process:
			//Given a list of spells that are broken down into elements, we move down in scale
			//from the list of spells (spellStrings) to the lists of spell elements (spell)
			//which are composed of simple elements, or paricles, if you will (element) eg. [shield, ice]
			//each of those elements is converted to a element definition used to render them in game (LoadDefinition)

			return spellStrings.Select (spell => spell.Select (LoadDefinition).ToList()).ToList();
		}

		/// <summary>
		/// Loads a definition based on an element param. This will convert a single simple element, or particle, 
		/// into it's definition object for use in spell rendering in game.
		/// </summary>
		/// <returns>The definition.</returns>
		/// <param name="element">Element.</param>
		public static ElementDefinition LoadDefinition(string element) {
			// Names match exactly and case-sensitively, and with duplicate names the earliest
			// array entry wins. An unknown name makes First throw InvalidOperationException.
			return instance.elementFiles.First (file => file.elementName.Equals (element));
		}
	}
}
