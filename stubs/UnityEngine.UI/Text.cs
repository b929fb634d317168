// Stand-in for UnityEngine.UI.Text (Unity UI): the label's text and style; no glyphs are drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        // No font metrics here: a glyph is taken as this share of the font size wide.
        private const float k_GlyphWidthFactor = 0.5f;

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private Font m_Font;

        [SerializeField]
        private int m_FontSize = 14;

        [SerializeField]
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;

        [SerializeField]
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;

        [SerializeField]
        private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        [SerializeField]
        private float m_LineSpacing = 1f;

        [SerializeField]
        private bool m_ResizeTextForBestFit;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_ResizeTextForBestFit; }
            set { m_ResizeTextForBestFit = value; }
        }

        // An estimate: the longest line's character count times fontSize times k_GlyphWidthFactor.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * m_FontSize * k_GlyphWidthFactor;
            }
        }

        // An estimate: the line count times fontSize times lineSpacing, where a line wraps at the
        // rect's width when the horizontal overflow wraps.
        public virtual float preferredHeight
        {
            get
            {
                if (m_Text.Length == 0)
                {
                    return 0f;
                }
                float glyphWidth = m_FontSize * k_GlyphWidthFactor;
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lineCount = 0;
                foreach (string line in Lines())
                {
                    if (m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0f && glyphWidth > 0f)
                    {
                        int perLine = Mathf.Max(1, Mathf.FloorToInt(width / glyphWidth));
                        lineCount += Mathf.Max(1, (line.Length + perLine - 1) / perLine);
                    }
                    else
                    {
                        lineCount += 1;
                    }
                }
                return lineCount * m_FontSize * m_LineSpacing;
            }
        }

        // The text's lines with the rich-text tags (b, i, size, color, material, quad) left out.
        private string[] Lines()
        {
            string plain = System.Text.RegularExpressions.Regex.Replace(m_Text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", string.Empty);
            return plain.Split('\n');
        }
    }
}
