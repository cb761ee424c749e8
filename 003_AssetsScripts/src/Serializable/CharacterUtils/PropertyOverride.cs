using System;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Spells.Property;

namespace Assets.Scripts.Serializable.CharacterUtils {
	/// <summary>
	/// Cotains data used to override the properties of
	/// spells that are present in this character.
	/// An example of a property override would be to give
	/// a character a double shot bullet.
	/// </summary>
	[Serializable]
	public class PropertyOverride {
		public string name = "Description";
		
		/// <summary>
		/// Spells to apply this property to.
		/// Items are the index of spells in the spell dictionary.
		/// ElementData: spell dictionary
		/// </summary>
		public int[] affectedSpells;
		public PropertyData propertyData;

		/// <summary>
		/// Each call builds a new property from propertyData through PropertyLoader. affectedSpells
		/// is not read here, so the caller decides which spells receive it.
		/// </summary>
		public PropertyType CreateProperty() {
			return PropertyLoader.LoadPropertyType(propertyData);
		}
	}
}
