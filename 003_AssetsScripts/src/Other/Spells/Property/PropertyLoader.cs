/*
 * Turns property data into live PropertyType objects. Definitions load once from the
 * Magic/PropertyData resource when the class is first used. GetDefinition finds the entry for a
 * name, and LoadPropertyType builds an instance of that entry's script class through its
 * constructor that takes a PropertyData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Property {

    public static class PropertyLoader {
        
        private static PropertyDefinitions definitions = Resources.Load<PropertyDefinitions>("Magic/PropertyData");

        public static PropertyDefinitionData GetDefinition(PropertyName name) {
            // First throws if no definition has the name.
            return definitions.data.First(def => def.values.propertyName == name);
        }

        public static PropertyType LoadPropertyType(PropertyData data) {
            var args = new object[] { data };

            var type = GetDefinition(data.propertyName).scriptType.GetClass();

            PropertyType newProperty;
            try {
                newProperty = Activator.CreateInstance(type, args) as PropertyType;
            }
            catch (MissingMethodException e) {
                // Reached when the class has no constructor that accepts a single PropertyData.
                throw new PropertyLoadException("No Constructor for PropertyType '" + type.FullName + "' found. This is a programming issue. \n" + e.Message);
            }
            
            // A class that does not derive from PropertyType gives null from the as-cast and is
            // reported here.
            if (newProperty == null) {
                throw new PropertyLoadException("Failed to load a PropertyType from the given type: " + type.FullName);
            }

            return newProperty;
        }

        /// <summary>
        /// Matches the member's exact text, case-sensitively, and returns null when no member
        /// matches.
        /// </summary>
        public static PropertyName? GetPropertyName(string nameString) {
            foreach (PropertyName name in Enum.GetValues(typeof (PropertyName))) {
                if (name.ToString().Equals(nameString)) {
                    return name;
                }
            }
            return null;
        }

        public static Dictionary<string, string> LoadArguments(XmlNode node) {
            Dictionary<string, string> arguments = new Dictionary<string, string>();
            foreach (XmlNode child in node.ChildNodes) {
                string key = child.Name;
                string value = child.InnerText;
                // Two child elements with the same name make Add throw.
                arguments.Add(key, value);
            }

            return arguments;
        }

    }
}
