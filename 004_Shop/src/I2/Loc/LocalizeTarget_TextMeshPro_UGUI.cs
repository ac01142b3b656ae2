/*
 * Localizes a TextMeshProUGUI. It registers itself as a target type before any scene loads and
 * passes the main term through, swapping a default font name when CJK is enabled, while dropping
 * the font term. On each localize it mirrors left/right alignment when reading direction changes,
 * then writes the text.
 */
using System;
using UnityEngine;
using TMPro;

namespace I2.Loc
{
	public partial class LocalizeTarget_TextMeshPro_UGUI : LocalizeTarget< TextMeshProUGUI >
	{
		static LocalizeTarget_TextMeshPro_UGUI() { AutoRegister(); }

		/// <summary>
		/// The static constructor also calls this, so registration happens whether the load hook or
		/// the first use of the type comes first.
		/// </summary>
		[RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void AutoRegister()
		{
			registerTargetOnce("TextMeshProUGUI", typeof(TextMeshProUGUI), new LocalizeTargetDesc_Type<LocalizeTarget_TextMeshPro_UGUI, TextMeshProUGUI>(), false);
		}

		public TextAlignmentOptions mAlignment_RTL;
		public TextAlignmentOptions mAlignment_LTR;
		public bool                 mAlignmentWasRTL;
		public bool                 mInitializeAlignment;

		public override eTermType GetPrimaryTermType(Localize cmp)	=>	eTermType.Text;
		public override eTermType GetSecondaryTermType(Localize cmp) =>	eTermType.Font;

		public override bool CanUseSecondaryTerm()   => true;
		public override bool AllowMainTermToBeRTL()  => true;
		public override bool AllowSecondTermToBeRTL() => false;

		public override void GetFinalTerms(Localize cmp, string Main, string Secondary, out string primaryTerm, out string secondaryTerm)
		{
			primaryTerm 	= Main;
			secondaryTerm 	= null;

			// The secondary term stays null, so the font term is never returned, and the font-name
			// substitution touches only the main term.
			if (FontTerm.EnableCJK && !string.IsNullOrEmpty(Main) && Main.Contains(SpecializationManager.FONT_DEFAULT_NAME))
				primaryTerm = primaryTerm.Replace(SpecializationManager.FONT_DEFAULT_NAME, SpecializationManager.FONT_NAME);
		}

		public override void DoLocalize( Localize cmp, string mainTranslation, string secondaryTranslation )
		{
			// This runs once, when mInitializeAlignment is set. The current alignment becomes both
			// the LTR and RTL value, then left variants get a switched RTL value and right
			// variants a switched LTR value, while centered or justified alignments keep a single
			// value.
			if ( mInitializeAlignment )
			{
				mInitializeAlignment = false;
				mAlignment_LTR = mAlignment_RTL = mTarget.alignment;

				switch ( mTarget.alignment )
				{
					case TextAlignmentOptions.BottomLeft:
					case TextAlignmentOptions.BaselineLeft:
					case TextAlignmentOptions.Left:
					case TextAlignmentOptions.TopLeft:     mAlignment_RTL = switchAlignment(mTarget.alignment, true);
						break;

					case TextAlignmentOptions.BottomRight:
					case TextAlignmentOptions.BaselineRight:
					case TextAlignmentOptions.Right:
					case TextAlignmentOptions.TopRight:     mAlignment_LTR = switchAlignment(mTarget.alignment, false);
						break;
				}
			}

			// Alignment is rewritten only when direction differs from the last applied one.
			// mAlignmentWasRTL starts false, so LTR text leaves the authored alignment untouched.
			if (LocalizationManager.IsRight2Left != mAlignmentWasRTL)
			{
				mAlignmentWasRTL  = LocalizationManager.IsRight2Left;
				 mTarget.alignment = mAlignmentWasRTL ? mAlignment_RTL : mAlignment_LTR;
			}

			mTarget.text = mainTranslation;
		}
	}
}
