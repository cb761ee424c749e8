/*
 * Float option row: it loads the saved value, draws a slider limited to min and max next to a
 * fixed-width label showing the rounded value, and reports the raw slider value.
 */
using System;
using System.Globalization;
using Assets.Scripts.Behaviours.Options.UI;
using Assets.Scripts.Other.Options.OptionTypes;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.Options.OptionUITypes {
	[Serializable]
	[SelectableSerializable]
	public class FloatValue : OptionUI<FloatOption, float> {
		public float min;
		public float max;

		public float value = 1f;

		public int roundToDecimal = 1;
		public int numbersWidth = 45;

		protected override void StartProtected() {
			value = PlayerSave.ReadOption<FloatOption, float>(type);
		}

		protected override Rect DrawProtected() {
			value = GUILayout.HorizontalSlider(value, min, max);
			var rect = GUILayoutUtility.GetLastRect();
			
			GUILayout.Label(RoundToDecimal(value), GUILayout.Width(numbersWidth));
			return rect;
		}

		protected override float GetValue() {
			return value;
		}

		private string RoundToDecimal(float num) {
			// Rounding affects only the label: 0.456 with roundToDecimal 1 displays as 0.5 with a
			// dot separator in any locale, while value keeps its full precision.
			var decimalNumber = new decimal(num);
			return decimal.Round(decimalNumber, roundToDecimal).ToString(CultureInfo.InvariantCulture);
		}
	}
}
