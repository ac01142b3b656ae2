using TMPro;

namespace I2.Loc
{
	public partial class LocalizeTarget_TextMeshPro_UGUI
	{
		/// <summary>
		/// The same alignment mirrored: a left alignment becomes right for rtl, and a right one left
		/// otherwise. Others are returned as they are.
		/// </summary>
		private static TextAlignmentOptions switchAlignment(TextAlignmentOptions alignment, bool rtl)
		{
			switch (alignment)
			{
				case TextAlignmentOptions.TopLeft: return rtl ? TextAlignmentOptions.TopRight : alignment;
				case TextAlignmentOptions.Left: return rtl ? TextAlignmentOptions.Right : alignment;
				case TextAlignmentOptions.BottomLeft: return rtl ? TextAlignmentOptions.BottomRight : alignment;
				case TextAlignmentOptions.BaselineLeft: return rtl ? TextAlignmentOptions.BaselineRight : alignment;
				case TextAlignmentOptions.TopRight: return rtl ? alignment : TextAlignmentOptions.TopLeft;
				case TextAlignmentOptions.Right: return rtl ? alignment : TextAlignmentOptions.Left;
				case TextAlignmentOptions.BottomRight: return rtl ? alignment : TextAlignmentOptions.BottomLeft;
				case TextAlignmentOptions.BaselineRight: return rtl ? alignment : TextAlignmentOptions.BaselineLeft;
				default: return alignment;
			}
		}
	}
}
