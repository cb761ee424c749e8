// Stand-in for Unity (UnityEngine.UI): UIBehaviour, Graphic, MaskableGraphic, Image (state only, nothing drawn)
namespace UnityEngine.UI {
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class Graphic : UIBehaviour {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }
}
