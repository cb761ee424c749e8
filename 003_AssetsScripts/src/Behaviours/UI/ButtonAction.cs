/*
 * Base for actions that a Button or ItemList collects from its GameObject. Button calls Preform
 * only where bEvent matches, while ItemList calls every action on a click.
 */
namespace Assets.Scripts.Behaviours.UI
{
    using Assets.Scripts.Other.Attributes;
    using Assets.Scripts.Other.UI;
    using UnityEngine;

    [NearObsolete("System will be replaced by uGUI")]
    public abstract class ButtonAction : MonoBehaviour
    {
        public ButtonEvent bEvent;

        public abstract void Preform();
    }
}
