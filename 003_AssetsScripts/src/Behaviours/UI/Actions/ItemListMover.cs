using UnityEngine;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	[MonoDoc("Removes the selected item from one list and adds it to the other")]
	public class ItemListMover : ButtonAction {
		//NOTE: Use this temporarily to manage staging spells before casting
		public bool shouldRemove;
		public bool shouldAdd;
		public ItemList from;
		public ItemList to;
		
		public override void Preform () {
			// -1 means nothing is selected in the source list.
			int selectedFromIndex = from.GetSelectedIndex();
			//if the user had something from from list selected	
			if (selectedFromIndex != -1) {
				if (shouldAdd) {
					int toCount = to.Count();
					to.AddObject(from.GetSelected());
					//a full list refuses the item, so keep it where it is
					if (to.Count() == toCount) return;
				}
				// Removal runs only after a successful add, or whenever adding is off.
				if (shouldRemove) {
					from.RemoveObject(selectedFromIndex);
				}
			}
		}
	}
}
