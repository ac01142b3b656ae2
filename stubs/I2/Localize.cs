// Stand-in for I2 Localization's Localize component (I2.Loc.Localize): holds a term and writes its
// translation in the current language into the target component on its object (Text, TextMeshProUGUI).
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string mTermSecondary = string.Empty;

        [System.NonSerialized] public string FinalTerm;
        [System.NonSerialized] public string FinalSecondaryTerm;
        [System.NonSerialized] public string MainTranslation;
        [System.NonSerialized] public string SecondaryTranslation;
        [System.NonSerialized] public ILocalizeTarget mLocalizeTarget;
        [System.NonSerialized] public string LastLocalizedLanguage;

        private void OnEnable()
        {
            OnLocalize();
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary))
            {
                FinalTerm = mTerm = primary;
            }
            OnLocalize(true);
        }

        public bool FindTarget()
        {
            if (mLocalizeTarget != null && mLocalizeTarget.IsValid(this))
            {
                return true;
            }
            LocalizationManager.InitializeIfNeeded();
            mLocalizeTarget = ILocalizeTarget.CreateFor(this);
            return mLocalizeTarget != null;
        }

        /// <summary>
        /// Unlike I2's OnLocalize, no localize callback or event runs here, and no term modifier or
        /// parameter is applied to the translations before DoLocalize gets them.
        /// </summary>
        public void OnLocalize(bool Force = false)
        {
            if (!Force && (!enabled || !gameObject.activeInHierarchy))
            {
                return;
            }
            var language = LocalizationManager.CurrentLanguage;
            if (string.IsNullOrEmpty(language) || (!Force && LastLocalizedLanguage == language))
            {
                return;
            }
            LastLocalizedLanguage = language;

            if (!FindTarget())
            {
                return;
            }
            mLocalizeTarget.GetFinalTerms(this, mTerm, mTermSecondary, out FinalTerm, out FinalSecondaryTerm);

            MainTranslation = string.IsNullOrEmpty(FinalTerm) ? null
                : LocalizationManager.GetTranslation(FinalTerm, mLocalizeTarget.AllowMainTermToBeRTL());
            SecondaryTranslation = string.IsNullOrEmpty(FinalSecondaryTerm) || !mLocalizeTarget.CanUseSecondaryTerm() ? null
                : LocalizationManager.GetTranslation(FinalSecondaryTerm, mLocalizeTarget.AllowSecondTermToBeRTL());

            if (MainTranslation == null && SecondaryTranslation == null)
            {
                // A term with no translation leaves the component as it is.
                return;
            }
            mLocalizeTarget.DoLocalize(this, MainTranslation, SecondaryTranslation);
        }
    }
}
