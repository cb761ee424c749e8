/*
 * Asset describing one spell element: its display name, the logic script and data used when it
 * leads a chain and when it follows in one, an icon, the property data an Element is built from,
 * and an upgrade cost that defaults to 50 experience.
 */
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using Assets.Scripts.Other.Spells.SpellTypes;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Definition {

    public class ElementDefinition : ScriptableObject {

        [Tooltip("The name displayed to the player and how this will be referenced in the gak file")]
        public string elementName;
        
        [Tooltip("This class will be executed when the element is the first in a chain")]
        public RuntimeMonoScript primaryLogic;
        public ElementData primaryLogicData;

        [Tooltip("This class will be executed when the element comes sometime after the first in a chain")]
        public RuntimeMonoScript secondaryLogic;
        public ElementData secondaryLogicData;

        public Texture2D icon;

        [Space(20)]
        public PropertyData[] properties;

        public int upgradeExperienceCost = 50;



        /// <summary>
        /// The asset prints as its element name.
        /// </summary>
        public override string ToString() {
            return elementName;
        }
    }
}
