/*
 * Holds one configurable option whose kind is chosen by valueType. The inspector shows only the
 * matching float, integer or boolean field, and AddSelectedOptionToList adds that single field to
 * a self-drawing UI list.
 */
using System;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.Options {
    [Serializable]
    [SelectableSerializable]
    public class OptionProperties {
        [Selector]
        public OptionValueType valueType;

        [ShowOnSelection(OptionValueType.FLOAT)]
        public OptionUITypes.FloatValue floatValue;
        
        [ShowOnSelection(OptionValueType.INTEGER)]
        public OptionUITypes.IntegerValue integerValue;
        
        [ShowOnSelection(OptionValueType.BOOLEAN)]
        [EndOfGroup]
        public OptionUITypes.BooleanValue booleanValue;
        
        /// <summary>
        /// Only the selected field is added; the others remain serialized but ignored. An unhandled
        /// enum value throws ArgumentOutOfRangeException.
        /// </summary>
        public void AddSelectedOptionToList(SelfDrawingItemList list) {
            switch (valueType) {
                case OptionValueType.FLOAT:
                    list.AddObject(floatValue);
                    break;
                case OptionValueType.INTEGER:
                    list.AddObject(integerValue);
                    break;
                case OptionValueType.BOOLEAN:
                    list.AddObject(booleanValue);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
