// Stand-in for TextMesh Pro: the text components keep their text, colour (from Graphic) and font.
// Leaves out layout, meshes, rich text and every font feature.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
    }

    // The UI (canvas) text.
    public class TextMeshProUGUI : TMP_Text
    {
    }

    // The world-space text.
    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }
}
