/*
 * Carries a batch of spells as an event, each spell being a list of element definitions paired
 * with the matching list of element names. Both constructors drop empty spells. The second
 * constructor derives the names from the definitions, so the two lists line up by index.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Application.Event;

namespace Assets.Scripts.Other.Player.InputEvents
{
    public class LoadSpells : GameEvent
    {
        public LoadSpells(List<List<ElementDefinition>> spells, List<List<string>> spellsStrings)
        {
            Spells = spells;
            SpellsStrings = spellsStrings;

            // The filtering runs on the lists passed in, so the caller's lists lose their empty
            // entries too. Each list is filtered separately, so pairs stay aligned by index only
            // if any empty spells sit at the same positions in both.
            Spells.RemoveAll(spell => spell.Count < 1);
            SpellsStrings.RemoveAll(spell => spell.Count < 1);
        }

        public LoadSpells(List<List<ElementDefinition>> spells)
        {
            Spells = spells;

            Spells.RemoveAll(spell => spell.Count < 1);

            // This runs after filtering, so every name list matches the definition list at the
            // same index.
            SpellsStrings = Spells.Select(spell => spell.Select(element => element.elementName).ToList()).ToList();
        }

        public List<List<ElementDefinition>> Spells { get; private set; }
        public List<List<string>> SpellsStrings { get; private set; }
    }
}
