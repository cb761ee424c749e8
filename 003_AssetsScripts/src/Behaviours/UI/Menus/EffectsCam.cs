namespace Assets.Scripts.Behaviours.UI.Menus
{
    using Assets.Scripts.Other.Attributes;
    using UnityEngine;

    [MonoDoc("Keeps the menu effects camera framed on the background"), RequireComponent(typeof(Camera))]
    public class EffectsCam : MonoBehaviour
    {
        /// <summary>
        /// Centres the orthographic camera on the background and fits its height
        /// </summary>
        public void SetDimensions(Vector3 position, float height)
        {
            this.transform.position = new Vector3(position.x, position.y, this.transform.position.z);
            this.GetComponent<Camera>().orthographicSize = height / 2f;
        }
    }
}
