using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.UI;
using UnityEngine;

namespace Assets.Scripts.Other.Spells {

    // Represents the building blocks of a Spell. Contains a list of similarly behaving data held
    // in Properties and a runtime representation of an ElementDefinition, which is the definition
    // of any element created by a player.
    public class Element : Listable{
        
        /// <summary>
        /// Builds one property per definition entry. Names absent from the definition are created
        /// later from defaults when PropertyList.Get first asks for them.
        /// </summary>
        public Element(ElementDefinition definition) {
            Definition = definition;
            Properties = new PropertyList();
            foreach (PropertyData propertyData in definition.properties) {
                PropertyType type = PropertyLoader.LoadPropertyType(propertyData);
                Properties.Add(type);
            }
        }

        public ElementDefinition Definition { get; private set; }
        public PropertyList Properties { get; private set; }

        public string GetName() {
            return Definition.elementName;
        }

        public Texture2D GetIcon() {
            return Definition.icon;
        }

        public Color GetIconTint() {
            // Always white, so element icons are shown untinted.
            return Color.white;
        }

        public override string ToString() {
            return GetName();
        }
    }
}
