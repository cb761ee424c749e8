/*
 * Holds at most one PropertyType per PropertyName, stored together with the type it was added as.
 * Get fills in any missing name on demand from its default definition and caches it. MergeElements
 * combines several lists into a new one by merging each name's properties, then destroys the
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Property {

    public class PropertyList {

        //All the properties currently in a spell, indexed by enum name
        private Dictionary<PropertyName, KeyValuePair<Type, PropertyType>> properties;

        public PropertyList() {
            properties = new Dictionary<PropertyName, KeyValuePair<Type, PropertyType>>();
        }

        public PropertyList(PropertyList old) {
            // The copy gets its own dictionary but shares the property objects, so destroying
            // properties through one list affects the other.
            properties = new Dictionary<PropertyName, KeyValuePair<Type, PropertyType>>(old.properties);
        }

        public void Add<T>(T item) where T : PropertyType {
            // Adding a name that is already present throws; use Replace to overwrite an entry.
            properties.Add(item.PropertyName, new KeyValuePair<Type, PropertyType>(typeof(T), item));
        }

        public void Replace<T>(T item) where T : PropertyType {
            PropertyName name = item.PropertyName;
            if (properties.ContainsKey(name)) {
                // The recorded Type is T as inferred at the call site, so replacing through a
                // base-typed variable records the base type.
                properties[item.PropertyName] = new KeyValuePair<Type, PropertyType>(typeof(T), item);
            } else {
                Add(item);
            }
        }

        //Lazily initializes requested properties
        public T Get<T>(PropertyName property) where T : PropertyType {
            PropertyType baseProperty;
            bool shouldCache = false;
            if (!properties.ContainsKey(property)) {
                shouldCache = true;
                PropertyDefinitionData definitionData = PropertyLoader.GetDefinition(property);
                baseProperty = PropertyLoader.LoadPropertyType(definitionData.values);
            } else {
                baseProperty = properties[property].Value;
            }

            // A mismatch logs an error and returns null, and a freshly loaded default is then not
            // cached.
            if (!(baseProperty is T)) {
                Debug.LogError("Type mismatch in PropertyList: Requested " + typeof(T).Name + ", got " + baseProperty.GetType().Name);
                return null;
            }

            T concreteProperty = (T)baseProperty;

            if (shouldCache) {
                properties.Add(property, new KeyValuePair<Type, PropertyType>(typeof(T), concreteProperty));
            }
            return concreteProperty;
        }

        public void Destroy() {
            foreach (var property in properties.Values) {
                property.Value.Destroy();
            }
        }

        public static PropertyList MergeElements(List<PropertyList> lists, List<PropertyName> noMergeProperties) {

            PropertyList newList = new PropertyList();

            OrderedDictionary<PropertyName, List<PropertyType>> merges = new OrderedDictionary<PropertyName, List<PropertyType>>();

            foreach (PropertyList list in lists) {
                // Get runs for every enum name, so each input list gains defaults for the names it
                // lacked and every name takes part in the merge.
                foreach (PropertyName name in Enum.GetValues(typeof(PropertyName))) {
                    PropertyType type = list.Get<PropertyType>(name);
                    if (!merges.ContainsKey(name)) {
                        merges[name] = new List<PropertyType>();
                    }

                    merges[name].Add(type);
                }
            }

            foreach (var propertyKeyPair in merges) {

                List<PropertyType> propertyList = propertyKeyPair.Value;

                // The first list's property is the parent and the rest are its children; with
                // three lists, DAMAGE has one parent and two children.
                PropertyType parentProperty = propertyList[0];

                PropertyType resultProperty;

                propertyList.Remove(parentProperty);
                // Excluded names keep the parent as it is; removing it from the first list keeps
                // the final Destroy of the input lists from destroying it while it sits in the new
                // list.
                if (noMergeProperties.Contains(propertyKeyPair.Key)) {
                    resultProperty = parentProperty;
                    lists[0].properties.Remove(propertyKeyPair.Key);
                } else {
                    resultProperty = parentProperty.Merge(propertyList);
                    parentProperty.Destroy();
                }

                newList.Add(resultProperty);

                foreach (PropertyType childProperty in propertyList) {
                    childProperty.Destroy();
                }

            }

            foreach (PropertyList list in lists) {
                list.Destroy();
            }

            return newList;
        }

    }
}
