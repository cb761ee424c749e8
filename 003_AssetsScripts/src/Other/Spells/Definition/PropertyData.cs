/*
 * Serializable settings for one spell property: the property name plus a slot for each kind of
 * property data. PropertyLoader uses the name to choose which PropertyType class to build from
 * this data.
 */
using System;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Definition {

    [Serializable]
    public class PropertyData {

        public PropertyName propertyName;

        public AudioPropertyData audioData;

        public ColorPaletteData colorData;

        public NumericAveragingData numericAveragingData;

        public NumericConvergingData numericConvergingData;

        [Tooltip("If true, this property will be merged with its siblings from child elements in the spell")]
        public bool shouldAcceptChildMerges = true;

    }
}
