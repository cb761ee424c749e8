/*
 * Turns a usable world object into a pickup that grants a spell element. At Start it hides itself
 * if the save already holds that element; otherwise it shows the element's icon on its mesh. A
 * temporary pickup only adds the element to the spell builder's panel and does not save it. A
 * permanent one writes it to the save and raises ReloadSpells.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage;
using Assets.Scripts.Behaviours.Spells.SpellBuilding;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Definition;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Pickups {

    [RequireComponent(typeof(UseableObject))]
    [MonoDoc("Allows the player to acquire new elements that are added to their spell crafting element list")]
    public class ElementPickup : MonoBehaviour {
        public SpellBuildManager spellBuilder;
        public ElementDefinition element;
        public bool temporaryElement;

        private void Start() {
            // Matches by ElementDefinition, so a pickup whose element was acquired earlier never
            // appears again.
            if(PlayerSave.GetAcquiredElements().Select(e => e.Definition).Contains(element)){
                gameObject.SetActive(false);
                return;
            }
            var meshRend = GetComponentInChildren<MeshRenderer>();
            // GetComponentInChildren also searches this object itself, not only its children.
            meshRend.material.mainTexture = element.icon;
        }

        public void Trigger() {
            if(temporaryElement){
                var newEle = new Element(element);
                // Not written to PlayerSave, so the element lasts only as long as the panel's
                // current list.
                spellBuilder.elementPanel.AddObject(newEle);
            } else {
                PlayerSave.WriteAcquiredElement(element.elementName, true);
                EventManager.Trigger(new ReloadSpells());
            }
        }
    }
}
