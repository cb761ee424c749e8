/*
 * ShowOnSelectionAttribute holds the selection IDs a field belongs to and answers whether a given
 * selection is among them. SelectorAttribute carries no data and works only as a marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Other.SelectorSystem {
    //Attribute tags the groups dropdown box
    [AttributeUsage(AttributeTargets.Field)]
    public class SelectorAttribute : Attribute {
        public SelectorAttribute() {
        }
    }

    //Tags the each subgroup within the group
    [AttributeUsage(AttributeTargets.Field)]
    public class ShowOnSelectionAttribute : Attribute {
        private int[] selectionIDs;

        public ShowOnSelectionAttribute(int selectionID) {
            selectionIDs = new[] { selectionID };
        }

        /// <summary>
        /// An enum value is converted to its integer, so an enum member and its number select the
        /// same fields.
        /// </summary>
        public ShowOnSelectionAttribute(object enumSelection) : this(Convert.ToInt32(enumSelection)) {
        }

        public ShowOnSelectionAttribute(params int[] selectionIDs) {
            this.selectionIDs = selectionIDs;
        }

        public bool MatchesSelection(int selection) {
            // An empty ID list matches nothing.
            bool matchesSelection = selectionIDs.Contains(selection);
            return matchesSelection;
        }

        public override string ToString() {
            if (selectionIDs.Length == 0) {
                return "No Selections";
            }
            else {
                var builder = new StringBuilder();
                foreach (var id in selectionIDs) {
                    builder.Append(id + ", ");
                }

                // Drops the trailing comma and space left by the loop; IDs 1 and 3 give "1, 3, "
                // and then "1, 3".
                builder.Remove(builder.Length - 2, 2);

                return builder.ToString();
            }

        }
    }


}
