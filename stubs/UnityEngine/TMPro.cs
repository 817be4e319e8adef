// Stand-in for TextMeshPro: text state only (text, font, size, colour, rich text).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public sealed class TMP_FontAsset : ScriptableObject { }

    public class TMP_Text : Graphic
    {
        /// <summary>
        /// Setting text here only stores the string; TextMeshPro also marks the text for a mesh
        /// rebuild.
        /// </summary>
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36;
        public bool richText = true;
    }

    public sealed class TextMeshProUGUI : TMP_Text { }
}
