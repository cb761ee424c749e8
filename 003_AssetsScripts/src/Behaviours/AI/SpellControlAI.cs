/*
 * Gives the NPC's Magic its spells and casts the selected one at a target, one cast at a time.
 * Start sends Magic one element list per entry that has elements, and maps each entry to its
 * spell's index there. It then starts every entry's spell AI and transitions, and selects entry 0.
 * Each frame, the selected entry's transitions and spell AI are updated. While BeginCasting has
 * set a target, a transition that holds moves the selection on, and otherwise the spell AI casts
 * when both the delay and Magic allow it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Serializable.NPC;
using UnityEngine;

namespace Assets.Scripts.Behaviours.AI {

    /// <summary>
    /// Gives an NPC's Magic one spell per AISpellProperties entry and, while casting is wanted, casts the selected
    /// one at the target through its SpellAI. When one of the selected entry's transitions holds, the next entry is selected.
    /// </summary>
    [RequireComponent(typeof(Magic))]
    [MonoDoc("Casts the NPC's spells at a target, aimed by their spell AIs, while its AI asks for it")]
    public class SpellControlAI : MonoBehaviour {

        public AISpellProperties[] spells;

        private Magic magic;
        /// <summary>
        /// Maps each entry of spells to its index in Magic's spell list, or -1 for an entry with no
        /// elements.
        /// </summary>
        private int[] magicSpellIndices;
        private int current;
        private GameObject target;
        private float nextCastTime;

        private void Start() {
            magic = GetComponent<Magic>();

            var elementLists = new List<List<ElementDefinition>>();
            magicSpellIndices = new int[spells.Length];
            for (int i = 0; i < spells.Length; i++) {
                bool hasElements = spells[i].elementNames != null && spells[i].elementNames.Length > 0;
                // Only entries with elements get a Magic spell, so indices skip empty entries:
                // entries A (elements), B (none), C (elements) map to 0, -1, 1. Magic.SelectSpell
                // rejects -1 and keeps its previous selection.
                magicSpellIndices[i] = hasElements ? elementLists.Count : -1;
                if (hasElements)
                    elementLists.Add(spells[i].elementNames.ToList());
            }
            // Magic registered for LoadSpells on this gameObject in its Awake, which Unity runs
            // before this Start.
            EventManager.Trigger(new LoadSpells(elementLists), gameObject);

            foreach (AISpellProperties properties in spells) {
                properties.GetAI().StartSpellAI(gameObject);
                foreach (var transition in properties.transitions)
                    transition.StartTransition(gameObject);
            }

            // current starts at 0, so selecting 0 here ends no cast.
            Select(0);
        }

        /// <summary>
        /// Casts at the target from now on. Called again every tick the AI wants to cast.
        /// </summary>
        public void BeginCasting(GameObject target) {
            this.target = target;
        }

        public void EndCasting() {
            target = null;
            // The magic check covers a call made before Start has run.
            if (magic != null && spells.Length > 0)
                spells[current].GetAI().EndCastingEarly();
        }

        private void Update() {
            if (spells.Length == 0)
                return;

            AISpellProperties properties = spells[current];
            // Transitions and the spell AI are updated every frame, even while there is no target.
            foreach (var transition in properties.transitions)
                transition.UpdateTransition();
            properties.GetAI().UpdateSpellAI();

            if (target == null)
                return;

            if (properties.transitions.Any(transition => transition.Evaluate(target))) {
                // The modulo wraps the cycle: with 3 entries, entry 2 moves on to entry 0.
                Select((current + 1) % spells.Length);
                return;
            }

            // Both gates must pass: the entry's extra delay since its last cast here, and Magic's
            // own cooldown. For example, a cast at 4.0 with additionalRepeatDelay 1.5 allows no
            // further cast before 5.5.
            if (Time.time >= nextCastTime && magic.SpellIsReadyToCast()) {
                properties.GetAI().SingleCast(target);
                nextCastTime = Time.time + properties.additionalRepeatDelay;
            }
        }

        private void Select(int index) {
            if (spells.Length == 0)
                return;
            // Stops the outgoing spell AI's cast before the selection changes.
            if (index != current)
                spells[current].GetAI().EndCastingEarly();
            current = index;
            magic.SelectSpell(magicSpellIndices[index], true);
        }
    }
}
