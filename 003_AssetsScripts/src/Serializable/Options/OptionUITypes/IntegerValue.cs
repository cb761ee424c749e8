/*
 * Shows an integer option in the immediate-mode GUI, either as a slider between min and max or,
 * when stringMap has entries, as a combo box of labels. StartProtected loads the saved value and,
 * in label mode, builds the label array and the combo box, so it must run before any draw in that
 * mode. Each draw writes the edited number back into value, which GetValue returns.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Behaviours.UI.Other;
using Assets.Scripts.Behaviours.Options.UI;
using Assets.Scripts.Other.Options.OptionTypes;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.Options.OptionUITypes
{
    [Serializable]
    [SelectableSerializable]
    public class IntegerValue : OptionUI<IntegerOption, int>
    {
        public int numbersWidth = 40;
        public int min;
        public int max;

        public int value;

        public string[] stringMap;
        private GUIContent[] stringMapLabels;
        private ComboBox comboBox;

        protected override void StartProtected()
        {
            value = PlayerSave.ReadOption<IntegerOption, int>(type);
            if (stringMap.Length > 0)
            {
                List<GUIContent> groupList = new List<GUIContent>();
                groupList.AddRange(stringMap.Select(s => new GUIContent(s)));
                stringMapLabels = groupList.ToArray();
                comboBox = new ComboBox(value);
            }
        }

        protected override Rect DrawProtected()
        {
            if (stringMap.Length > 0)
                return StringMapDraw();
            else
                return StandardDraw();
        }

        private Rect StandardDraw()
        {
            float val = GUILayout.HorizontalSlider(value, (float)min, (float)max);
            // The slider returns a float; rounding keeps value whole, so 3.6 becomes 4.
            value = Mathf.RoundToInt(val);
            Rect rect = GUILayoutUtility.GetLastRect();
            GUILayout.Label(value.ToString(CultureInfo.InvariantCulture), GUILayout.Width(numbersWidth));
            return rect;
        }

        private Rect StringMapDraw()
        {
            GUIStyle guiStyle = GUI.skin.horizontalSlider;
            float lineHeight = guiStyle.CalcHeight(stringMapLabels[0], 1f);
            // While the list is open, the height grows to fit every label, so four labels give
            // four line heights.
            lineHeight *= comboBox.IsClicked ? stringMapLabels.Length : 1;
            Rect rect = GUILayoutUtility.GetRect(100, 300, lineHeight, lineHeight);
            // value doubles as an index into stringMap, so it must stay within 0 to
            // stringMap.Length - 1.
            GUIContent selectedLabel = new GUIContent(stringMap[value]);
            value = comboBox.List(rect, selectedLabel, stringMapLabels, guiStyle, guiStyle, guiStyle);
            return rect;
        }

        protected override int GetValue()
        {
            return value;
        }
    }
}
