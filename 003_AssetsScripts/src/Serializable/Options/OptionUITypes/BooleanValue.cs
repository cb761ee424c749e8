/*
 * Boolean option row: it starts from the value saved in PlayerSave, draws a toggle labelled
 * Enabled or Disabled, and reports the toggle's state through GetValue.
 */
using System;
using Assets.Scripts.Behaviours.Options.UI;
using Assets.Scripts.Other.Options.OptionTypes;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.Options.OptionUITypes {
	[Serializable]
	[SelectableSerializable]
	public class BooleanValue : OptionUI<BooleanOption, bool> {
		public bool value;

		protected override void StartProtected() {
			value = PlayerSave.ReadOption<BooleanOption, bool>(type);
		}

		protected override Rect DrawProtected() {
			value = GUILayout.Toggle(value, value ? "Enabled" : "Disabled");
			// The toggle's layout rect is returned to the caller.
			return GUILayoutUtility.GetLastRect();
		}

		protected override bool GetValue() {
			return value;
		}
	}
}
