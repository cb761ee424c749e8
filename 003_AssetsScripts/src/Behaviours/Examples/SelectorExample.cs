/*
 * Inspector example of the selector attributes. A Creature field is marked Selector, and the
 * fields after it are tagged ShowOnSelection with the selection indices they belong to; the last
 * of them closes the group with EndOfGroup. SerializableClass repeats this pattern inside a
 * SelectableSerializable type, which is used both as a single field and as an array. The first and
 * last strings sit outside any group.
 */
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Examples
{
    public class SelectorExample : MonoBehaviour
    {
        [Selector]
        public Creature creature;

        [ShowOnSelection(0, 1, 2)]
        public float mass;

        [ShowOnSelection(0)]
        public float tailLength;

        [ShowOnSelection(0)]
        public string purrSound;

        [ShowOnSelection(1)]
        public float floatiness;

        [ShowOnSelection(2)]
        [EndOfGroup]
        public int sections;

        public SerializableClass serializableClassSelector;

        public SerializableClass[] serializableClassSelectors;

        public string first = "first string - not part of any selector system";

        public string last = "last string - not part of any selector system";
    }

    [System.Serializable]
    [SelectableSerializable]
    public class SerializableClass
    {
        [Selector]
        public Creature Creature;

        [ShowOnSelection(0)]
        public string showOnSelOne = "this string should be shown on selection one";

        [ShowOnSelection(1)]
        [EndOfGroup]
        public int showOnSelTwo = 99999;

    }
}
