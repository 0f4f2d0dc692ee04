// Stand-in for the Unity engine: TextMesh Pro text components.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { Left }

    public class TMP_FontAsset : Object { }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public float fontSize = 36;
        public TMP_FontAsset font;
        public TextAlignmentOptions alignment;
    }

    public class TextMeshProUGUI : TMP_Text { }

    // World-space text (damage popups).
    public class TextMeshPro : TMP_Text { }
}
