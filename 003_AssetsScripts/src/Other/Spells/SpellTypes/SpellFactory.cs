using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Assets.Scripts.Other.Spells.Property;

namespace Assets.Scripts.Other.Spells.SpellTypes
{
    /// <summary>
    /// Creates the Spell subclass an element names as its logic. Every spell type takes
    /// (PropertyList, bool isPrimary, SpellGenerator child, SpellDependencies, its own ElementData subclass).
    /// </summary>
    public static class SpellFactory
    {
        public static Spell Create(Type spellType, PropertyList properties, bool isPrimary, SpellGenerator childGenerator, SpellDependencies dependencies, ElementData data)
        {
            if (spellType == null || !typeof(Spell).IsAssignableFrom(spellType))
            {
                throw new ArgumentException("Not a spell type: " + spellType);
            }

            try
            {
                return (Spell)Activator.CreateInstance(spellType, properties, isPrimary, childGenerator, dependencies, data);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
