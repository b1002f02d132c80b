// Stand-in for Unity's UI package (UnityEngine.UI): Graphic, Image and Canvas keep what they are
// given. Leaves out layout, raycasting, masking, canvas rendering and every control.
namespace UnityEngine.UI
{
    // MonoBehaviour (through UIBehaviour) in Unity; Image and TMP_Text derive from it.
    public class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UIElements
{
    // MenuNavigator imports this namespace without using anything from it.
    public class VisualElement
    {
    }
}
