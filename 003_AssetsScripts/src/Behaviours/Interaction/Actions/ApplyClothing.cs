/*
 * Prepares one clothing instance at start and equips it on whoever triggers the action. Start
 * creates the instance from the prefab and applies the optional material and texture overrides to
 * its renderers and to this object's own renderers. It then parks the instance inactive under the
 * clothing pool parent. Trigger activates the instance and, through InvokeEvent, hands its
 * ClothingArticle to the cause's ClothingManager.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.CharacterUtils.Clothing;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [MonoDoc("Apply clothing to a slot on a character")]
    public class ApplyClothing : InteractionEvent
    {
        public GameObject prefab;
        public Material materialOverride;
        public Texture2D textureOverride;

        GameObject clothing;
        ClothingArticle article;

        void Start()
        {
            clothing = prefab.CreateInstance();
            article = clothing.GetComponent<ClothingArticle>();
            var renderers = clothing.GetComponentsInChildren<Renderer>().ToList();
            renderers.AddRange(GetComponentsInChildren<Renderer>());
            foreach(Renderer rend in renderers)
            {
                if (materialOverride != null) rend.material = materialOverride;
                // Runs after the material override, so the texture lands on that renderer's
                // material instance.
                if (textureOverride != null) rend.material.mainTexture = textureOverride;
            }
            clothing.SetActive(false);
            clothing.transform.parent = GlobalParent.GetSubParent("Clothing Pool");
        }

        public void Trigger(GameObject cause)
        {
            clothing.SetActive(true);
            InvokeEvent(() =>
            {
                var mngr = cause.GetComponent<ClothingManager>();
                mngr.SetClothing(article);
            });
        }
    }
}
