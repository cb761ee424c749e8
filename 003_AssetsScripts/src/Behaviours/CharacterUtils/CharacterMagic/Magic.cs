/*
 * Keeps a character's spells, each built from one element list when a LoadSpells event is
 * triggered on this gameObject, and one selected index into them. Casting is a sequence:
 * CastBeginDirection (or CastBeginPosition), then ContinuousCast calls, then CastEnd. The casting
 * flag and lastCastTime are shared across these calls. The cooldown is timed from the start of a
 * cast. Every spell, not only the selected one, gets Update and LateUpdate each frame, with the
 * source position and the last aim direction.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic
{
    /// <summary>
    /// Builds a character's spells from lists of elements (sent as a LoadSpells event on this gameObject),
    /// keeps one selected, and casts it from spellSourcePosition.
    /// </summary>
    [MonoDoc("Builds the character's spells from elements when LoadSpells is triggered on it, and casts the selected spell.")]
    [RequireComponent(typeof(PhysicalEffects))]
    public class Magic : MonoBehaviour, EventListener<LoadSpells>
    {
        [Tooltip("Spells are cast from this position")]
        public Transform spellSourcePosition;

        [Tooltip("Defines what entities the spells can hit")]
        public EntityFilter offensiveFilter;

        [Tooltip("Layers the spells collide with")]
        public LayerMask spellLayerMask = ~0;

        public HornEffects hornEffects;

        private readonly List<Spell> spells = new List<Spell>();
        /// <summary>
        /// -1 means no spell is selected; CurrentSpell is then null, so casting does nothing.
        /// </summary>
        private int current = -1;
        private bool casting;
        /// <summary>
        /// Negative infinity makes the first cast ready at once.
        /// </summary>
        private float lastCastTime = float.NegativeInfinity;
        private Vector3 aimDirection = Vector3.forward;

        private void Awake()
        {
            if (spellSourcePosition == null)
                spellSourcePosition = transform;

            // Registered with this gameObject, so only LoadSpells events triggered on this object
            // reach HandleEvent.
            EventManager.RegisterListener(this, gameObject);
        }

        /// <summary>
        /// Builds one spell per element list. The first element's primary logic is the cast spell, each later
        /// element's secondary logic is the child of the one before. Each link gets the properties of its element
        /// merged with those of the elements after it.
        /// </summary>
        public void HandleEvent(LoadSpells evt)
        {
            // A new load replaces every spell; any running cast is ended first.
            DestroySpells();

            // One dependency set is shared by every spell built from this event.
            var dependencies = new SpellDependencies(offensiveFilter, GetComponent<PhysicalEffects>(), hornEffects,
                GlobalRequirements.Instance.CameraShake, spellLayerMask);

            foreach (List<ElementDefinition> elements in evt.Spells)
            {
                SpellGenerator primary = null;
                SpellGenerator previous = null;
                for (int i = 0; i < elements.Count; i++)
                {
                    ElementDefinition element = elements[i];
                    // For elements [A, B, C], A's primary logic is the root, B's secondary logic
                    // is its child, and C's secondary logic is B's child. Their properties merge
                    // A+B+C, B+C and C.
                    var logic = i == 0 ? element.primaryLogic : element.secondaryLogic;
                    var data = i == 0 ? element.primaryLogicData : element.secondaryLogicData;
                    var generator = new SpellGenerator(logic.GetClass(), MergeProperties(elements, i), dependencies, data);

                    if (previous == null)
                        primary = generator;
                    else
                        previous.SetChild(generator);
                    previous = generator;
                }

                // GenerateSpell is called only on the root, which holds the chain through
                // SetChild.
                spells.Add(primary.GenerateSpell(true));
            }
        }

        private static PropertyList MergeProperties(List<ElementDefinition> elements, int from)
        {
            // Properties from the element at from through the last one; the element's own list
            // comes first.
            List<PropertyList> lists = elements.Skip(from).Select(e => new Element(e).Properties).ToList();
            // The element at from names the properties that its children's values may not merge
            // into.
            List<PropertyName> noMerge = elements[from].properties
                .Where(p => !p.shouldAcceptChildMerges)
                .Select(p => p.propertyName)
                .ToList();
            return PropertyList.MergeElements(lists, noMerge);
        }

        public void DestroySpells()
        {
            // Ends any cast first, so the cast spell gets CastEnd before it is destroyed.
            if (casting)
                CastEnd();

            foreach (Spell spell in spells)
            {
                spell.Destroy();
            }
            spells.Clear();
            // No spell stays selected after the spells are destroyed, until SelectSpell is called
            // again.
            current = -1;
        }

        public bool SelectSpell(int index, bool allowSelectCurrent)
        {
            // Returns false, and changes nothing, for an index out of range or for the current
            // index without allowSelectCurrent. A selection that succeeds ends any running cast
            // first.
            if (index < 0 || index >= spells.Count)
                return false;
            if (index == current && !allowSelectCurrent)
                return false;

            if (casting)
                CastEnd();

            current = index;
            return true;
        }

        public bool SpellIsReadyToCast()
        {
            Spell spell = CurrentSpell;
            // For example, a cast begun at 2.0 with TimeBetweenCasts 0.5 makes the spell ready
            // again at 2.5, whenever that cast ended.
            return spell != null && Time.time - lastCastTime >= spell.GetProperties().TimeBetweenCasts;
        }

        public FastAccessPropertyList GetSpellProperties()
        {
            Spell spell = CurrentSpell;
            return spell == null ? null : spell.GetProperties();
        }

        public void CastBeginDirection(Vector3 direction)
        {
            // Ignored while a cast is running or during the cooldown.
            if (casting || !SpellIsReadyToCast())
                return;

            casting = true;
            lastCastTime = Time.time;
            // The stored direction is normalized, and every spell's Update is aimed along it.
            aimDirection = direction.normalized;
            CurrentSpell.CastBegin(spellSourcePosition.position, aimDirection);
        }

        public void CastBeginPosition(Vector3 target)
        {
            CastBeginDirection(target - spellSourcePosition.position);
        }

        /// <summary>
        /// Ends the cast by itself once it has been held for the spell's MAX_CONTINUOUS_CAST_TIME
        /// </summary>
        public void ContinuousCastDirection(Vector3 direction)
        {
            if (!casting)
                return;

            // The hold is measured from the start of the cast. For example, a max of 3 and a start
            // at 10.0 end the cast on the first call after 13.0.
            if (Time.time - lastCastTime > CurrentSpell.GetProperties().MaxContinuousCastTime)
            {
                CastEnd();
                return;
            }

            aimDirection = direction.normalized;
            CurrentSpell.ContinuousCast(spellSourcePosition.position, aimDirection);
        }

        public void ContinuousCastPosition(Vector3 target)
        {
            ContinuousCastDirection(target - spellSourcePosition.position);
        }

        public void CastEnd()
        {
            // A CastEnd with no running cast does nothing.
            if (!casting)
                return;

            casting = false;
            CurrentSpell.CastEnd();
        }

        private Spell CurrentSpell
        {
            get { return current >= 0 && current < spells.Count ? spells[current] : null; }
        }

        private void Update()
        {
            foreach (Spell spell in spells)
            {
                spell.Update(spellSourcePosition.position, aimDirection);
            }
        }

        private void LateUpdate()
        {
            foreach (Spell spell in spells)
            {
                spell.LateUpdate();
            }
        }
    }
}
