// Stand-in for NGUI's UILabel: a widget that holds its text, font and overflow setting. Its printed
// size is measured with a fixed glyph size, since no font is rasterized here.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight
    }

    public Overflow overflowMethod = Overflow.ShrinkContent;
    public Font trueTypeFont;
    public Color effectColor = Color.black;
    public int fontSize = 16;

    private string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? string.Empty;
            MarkAsChanged();
        }
    }

    /// <summary>
    /// The size of the text unwrapped: its longest line by its number of lines, a glyph being
    /// fontSize high and half as wide.
    /// </summary>
    public Vector2 printedSize
    {
        get
        {
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
        }
    }
}
