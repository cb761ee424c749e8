/*
 * Connects three UI item lists to the player's saved spells. The elements panel lists the
 * available elements, the build panel holds the elements being combined, and the spell panel holds
 * one entry per slot. The constructor fills each slot from PlayerSave, with an ElementCollection
 * for a saved spell or a numbered SlotFiller otherwise. MakeSpell moves the build panel's contents
 * into the selected slot and saves them. EditSpell moves the selected spell's elements back to the
 * build panel, leaves a filler in its place and removes the saved entry.
 */
namespace Assets.Scripts.Other.Spells {
    using Assets.Scripts.Behaviours.UI.Framework;
    using Assets.Scripts.Other.Player;
    using Assets.Scripts.Other.UI;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// This class is a controller between the UI and the player's spell config.
    /// </summary>
    public class SpellBuilder
    {
        private ItemList buildPanel;
        private ItemList spellPanel;

        public SpellBuilder(List<Element> elements, ItemList elementsPanel, ItemList buildPanel, ItemList spellPanel, int slots)
        {
            this.buildPanel = buildPanel;
            this.spellPanel = spellPanel;

            // The build panel is not cleared here, so its contents survive construction.
            elementsPanel.Clear();
            spellPanel.Clear();

            foreach (Element element in elements)
            {
                elementsPanel.AddObject(element);
            }

            List<List<Element>> playerSpells = PlayerSave.GetSpells();
            for (int i = 0; i < slots; i++)
            {
                // Slots past the end of the saved list, or with an empty saved spell, get a
                // filler; with 4 slots and 2 saved spells, slots 2 and 3 become fillers.
                if (playerSpells.Count > i && playerSpells[i].Count > 0)
                {
                    ElementCollection element = CreateCollection(playerSpells[i]);
                    spellPanel.AddObjectAt(element, i, true);
                }
                else
                {
                    SlotFiller filler = new SlotFiller(UIUtilities.GetNumberedIcon(i));
                    spellPanel.AddObject(filler);
                }
            }
        }

        public void MakeSpell()
        {
            // Requires a non-empty build panel and a selected slot.
            if (buildPanel.Count() <= 0 || spellPanel.GetSelectedIndex() < 0)
                return;

            List<Element> elements = new List<Element>();
            foreach (Element element in buildPanel)
            {
                elements.Add(element);
            }

            int index = spellPanel.GetSelectedIndex();
            ElementCollection spell = CreateCollection(elements);
            spellPanel.AddObjectAt(spell, index, true);

            // The build panel is cleared only after the slot has been filled.
            buildPanel.Clear();

            // The save index is the same as the slot index.
            PlayerSave.WriteSpell(index, elements.ToArray());
        }

        public void EditSpell()
        {
            if (spellPanel.Count() <= 0)
                return;

            // If the selection is a filler, the cast yields null and nothing changes.
            ElementCollection collection = spellPanel.GetSelected() as ElementCollection;
            if (collection == null) return;

            List<Element> elements = collection.GetElements();
            // Elements are appended to whatever the build panel already holds.
            foreach (Element element in elements)
            {
                buildPanel.AddObject(element);
            }

            int index = spellPanel.GetSelectedIndex();
            SlotFiller filler = new SlotFiller(UIUtilities.GetNumberedIcon(index));
            spellPanel.AddObjectAt(filler, index, true);

            PlayerSave.RemoveSpell(index);
        }

        private ElementCollection CreateCollection(List<Element> elements)
        {
            // The icon and name come from the first element, so the list must not be empty;
            // callers check this beforehand.
            Texture2D icon = elements[0].GetIcon();
            ElementCollection collection = new ElementCollection(icon, elements);
            return collection;
        }
    }

    /// <summary>
    /// A placeholder for an empty slot, with the slot's numbered icon.
    /// </summary>
    class SlotFiller : UI.Listable
    {
        private Texture2D icon;

        public SlotFiller(Texture2D icon)
        {
            this.icon = icon;
        }

        public string GetName()
        {
            return "Empty Slot";
        }

        public Texture2D GetIcon()
        {
            return icon;
        }

        public Color GetIconTint()
        {
            return Color.white;
        }
    }

    /// <summary>
    /// A saved spell shown in a slot, named after its first element.
    /// </summary>
    class ElementCollection : UI.Listable
    {
        private string name;
        private Texture2D icon;
        private List<Element> elements;

        public ElementCollection(Texture2D icon, List<Element> elements)
        {
            name = elements[0].GetName();
            this.icon = icon;
            this.elements = elements;
        }

        public string GetName()
        {
            return name;
        }

        public Texture2D GetIcon()
        {
            return icon;
        }

        public Color GetIconTint()
        {
            return Color.white;
        }

        public List<Element> GetElements()
        {
            return elements;
        }
    }
}
