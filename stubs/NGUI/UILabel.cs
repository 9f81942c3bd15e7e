// Stand-in for NGUI (UILabel): a widget holding its text and text settings; printedSize estimates the
// drawn size from the font size and the text's lines.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public int fontSize = 16;
    public bool multiLine = true;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>The size the text takes: its longest line by the font size (half-width glyphs count half), its lines by the font size.</summary>
    public Vector2 printedSize
    {
        get
        {
            string plain = Regex.Replace(mText, @"\[[0-9a-fA-F]{6}\]|\[-\]|\[/?[bius]\]|\[/?sub\]|\[/?sup\]", "");
            string[] lines = plain.Split('\n');
            float w = 0f;
            foreach (var line in lines)
            {
                float lw = 0f;
                foreach (char c in line) lw += c < 0x100 ? fontSize * 0.5f : fontSize;
                w = Mathf.Max(w, lw);
            }
            return new Vector2(w, lines.Length * fontSize);
        }
    }

    public override string ToString()
    {
        return mText;
    }
}
