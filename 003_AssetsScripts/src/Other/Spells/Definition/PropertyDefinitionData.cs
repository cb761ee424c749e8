/*
 * Pairs a property type script with the default values it is loaded from.
 */
using System;
using UnityEngine;
using Assets.Scripts.Serializable.Properties;

namespace Assets.Scripts.Other.Spells.Definition {
    [Serializable]
    public class PropertyDefinitionData {

        public RuntimeMonoScript scriptType;

        public PropertyData values;

        
    }
}
