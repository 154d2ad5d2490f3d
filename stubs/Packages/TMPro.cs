// Plain stand-in of the TextMesh Pro types the tree lacks (TMP_Text, TextMeshProUGUI, TMP_FontAsset):
// text, font size and colour as data, and a plain size estimate; nothing is drawn.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset { }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36;

        // A glyph is taken as half the font size wide and a line as 1.2 times high; lines wrap at the rect's width.
        public float preferredWidth
        {
            get { return (text ?? "").Split('\n').Select(l => l.Length).DefaultIfEmpty(0).Max() * fontSize * 0.5f; }
        }

        public float preferredHeight
        {
            get
            {
                float width = rectTransform.rect.width, glyph = fontSize * 0.5f;
                int lines = 0;
                foreach (string line in (text ?? "").Split('\n'))
                    lines += width > glyph ? Math.Max(1, (int)Math.Ceiling(line.Length * glyph / width)) : 1;
                return lines * fontSize * 1.2f;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
