/*
 * On start, fills each configured panel's self-drawing list by asking every option property in
 * that panel to add its selected option to that list.
 */
using Assets.Scripts.Behaviours.UI.Actions;
using Assets.Scripts.Behaviours.UI.Framework;
using Assets.Scripts.Serializable.Options;
using System;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Options.UI
{
    public class OptionsGUIManager : MonoBehaviour
    {
        //EDITOR EDITABLE
        public Subject applyButton;
        public OptionPanel[] panels;

        void Start()
        {
            foreach (OptionPanel panel in panels)
                LoadOptions (panel.options, panel.guiList);
        }

        private void LoadOptions(OptionProperties[] options, SelfDrawingItemList list)
        {
            foreach (OptionProperties property in options)
                property.AddSelectedOptionToList (list);
        }
    }

    /// <summary>
    /// Serializable, so each panel's name, list and option properties can be set in the Unity
    /// inspector.
    /// </summary>
    [Serializable]
    public class OptionPanel
    {
        public string name;
        public SelfDrawingItemList guiList;
        public OptionProperties[] options;
    }

}
