// Stand-in for TextMesh Pro (namespace TMPro): text components that hold their text and
// alignment; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, TopRight = 260,
        Left = 513, Right = 516,
        BottomLeft = 1025, BottomRight = 1028,
        BaselineLeft = 2049, BaselineRight = 2052
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
