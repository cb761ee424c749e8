using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    public static class SkinnedMeshTools
    {
        /// <summary>
        /// Moves the skinned meshes of an object onto a character's skeleton: each bone is swapped for the
        /// skeleton's bone of the same name, so the character's animation moves the meshes.
        /// </summary>
        /// <returns>The object, now a child of the skeleton root</returns>
        public static GameObject AddSkinnedMeshTo(GameObject skinnedObject, Transform skeletonRoot)
        {
            Transform[] skeleton = skeletonRoot.GetComponentsInChildren<Transform>();

            foreach (SkinnedMeshRenderer renderer in skinnedObject.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                renderer.bones = renderer.bones
                    .Select(bone => skeleton.FirstOrDefault(t => t.name == bone.name) ?? bone)
                    .ToArray();
            }

            skinnedObject.transform.parent = skeletonRoot;
            skinnedObject.transform.localPosition = Vector3.zero;
            skinnedObject.transform.localRotation = Quaternion.identity;
            return skinnedObject;
        }
    }
}
