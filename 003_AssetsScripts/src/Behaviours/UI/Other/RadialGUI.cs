using Assets.Scripts.Other.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Behaviours.UI.Other
{
    [MonoDoc("A radial progress ring: a filled uGUI Image")]
    [RequireComponent(typeof(Image))]
    public class RadialGUI : MonoBehaviour
    {
        /// <summary>
        /// Fills the ring to a fraction from 0 to 1
        /// </summary>
        public void setFill(float fraction)
        {
            GetComponent<Image>().fillAmount = Mathf.Clamp01(fraction);
        }
    }
}
