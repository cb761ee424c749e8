/*
 * Attribute carrying a single Type, set in its constructor and exposed read-only as DataType.
 */
using UnityEngine;
using System;

namespace Assets.Scripts.Other.Spells.Property {
    public class PropertyDataSelectAttribute : Attribute {

        public PropertyDataSelectAttribute(Type dataType) {
            DataType = dataType;
        }

        public Type DataType { get; private set; }
    }
}
