/*
 * Asset holding the property definitions; PropertyLoader loads it from resources and searches it
 * by property name.
 */
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Definition {
    public class PropertyDefinitions : ScriptableObject {
        public PropertyDefinitionData[] data;
    }
}
