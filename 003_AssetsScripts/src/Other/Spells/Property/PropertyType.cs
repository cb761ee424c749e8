/*
 * Abstract base for spell properties: it keeps the PropertyData given at construction and exposes
 * its property name, while each subclass defines how a list of properties merges into one and how
 * it is destroyed.
 */
using Assets.Scripts.Other.Spells.Definition;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Other.Spells.Property {
	public abstract class PropertyType {
		private readonly PropertyData data;

		public PropertyName PropertyName {
			get {
				return data.propertyName;
			}
		}

		protected PropertyType (PropertyData data) {
			this.data = data;
		}

		abstract public PropertyType Merge (List<PropertyType> properties);
        abstract public void Destroy();
	}
}
