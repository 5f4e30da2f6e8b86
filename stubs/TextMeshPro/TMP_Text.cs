// Stand-in for TextMesh Pro's text component base (TMPro.TMP_Text): it holds its text and settings,
// and measures text with a fixed glyph size, since nothing is laid out or drawn here.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        private const float GlyphHeight = 36f;
        private const float GlyphWidth = GlyphHeight / 2f;

        public string text = string.Empty;
        public Color color = Color.white;
        public Color outlineColor = Color.black;
        public bool enableAutoSizing;
        public bool enableWordWrapping = true;
        public Vector4 margin;

        /// <summary>
        /// Asks for the text's mesh to be rebuilt; there is no mesh here.
        /// </summary>
        public void SetVerticesDirty()
        {
        }

        /// <summary>
        /// The size the text takes unwrapped: its longest line by its number of lines, in glyphs.
        /// </summary>
        public Vector2 GetPreferredValues()
        {
            string[] lines = (text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return new Vector2(longest * GlyphWidth, lines.Length * GlyphHeight);
        }
    }
}
