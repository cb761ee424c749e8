// Stand-in for Edelweiss.DecalSystem (decal renderer plug-in): the component bases; Decals/SkinnedDecals give themselves a mesh-renderer child on Awake.
using UnityEngine;

namespace Edelweiss.DecalSystem {
    public abstract class Decals : MonoBehaviour {
        protected abstract DecalsMeshRenderer AddDecalsMeshRendererComponentToGameObject(GameObject a_GameObject);

        private void Awake() {
            if (GetComponentInChildren<DecalsMeshRenderer>() == null)
                AddDecalsMeshRendererComponentToGameObject(DecalChild.Create("Decals Mesh Renderer", transform));
        }
    }

    public abstract class SkinnedDecals : MonoBehaviour {
        protected abstract SkinnedDecalsMeshRenderer AddSkinnedDecalsMeshRendererComponentToGameObject(GameObject a_GameObject);

        private void Awake() {
            if (GetComponentInChildren<SkinnedDecalsMeshRenderer>() == null)
                AddSkinnedDecalsMeshRendererComponentToGameObject(DecalChild.Create("Skinned Decals Mesh Renderer", transform));
        }
    }

    public class DecalsMeshRenderer : MonoBehaviour { }
    public class SkinnedDecalsMeshRenderer : MonoBehaviour { }
    public class DecalProjectorComponent : MonoBehaviour { }
    public class DecalProjectorGroup : MonoBehaviour { }
    public class SkinnedDecalProjectorComponent : MonoBehaviour { }
    public class SkinnedDecalProjectorGroup : MonoBehaviour { }

    internal static class DecalChild {
        internal static GameObject Create(string name, Transform parent) {
            GameObject child = new GameObject(name);
            child.transform.parent = parent;
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
            return child;
        }
    }
}
