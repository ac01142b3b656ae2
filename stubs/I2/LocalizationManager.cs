// Stand-in for I2 Localization's LocalizationManager (I2.Loc): languages and terms come from the
// game's data file Resources/I2Languages.json, loaded through UnityEngine.Resources as a TextAsset:
//   { "mLanguages": [ { "Name": "English", "Code": "en" }, ... ],
//     "mTerms": [ { "Term": "TERM_KEY", "Languages": [ "text in 1st language", "text in 2nd", ... ] }, ... ] }
// The chosen language is kept in PlayerPrefs under "I2 Language"; without one, the first language.
// A term with no text in the current language falls back to the first language that has one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public const string SourceResource = "I2Languages";
        private const string LanguagePrefsKey = "I2 Language";

        private static readonly string[] rtlCodes = { "ar", "arc", "dv", "fa", "he", "ku", "ps", "sd", "ug", "ur", "yi" };

        private static bool initialized;
        private static List<string> languageNames = new List<string>();
        private static List<string> languageCodes = new List<string>();
        private static Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        private static string currentLanguage;

        public static string CurrentLanguage
        {
            get
            {
                InitializeIfNeeded();
                return currentLanguage;
            }
            set
            {
                InitializeIfNeeded();
                var index = languageNames.FindIndex(n => string.Equals(n, value, StringComparison.OrdinalIgnoreCase));
                if (index < 0 || languageNames[index] == currentLanguage)
                {
                    return;
                }
                SelectLanguage(index);
                PlayerPrefs.SetString(LanguagePrefsKey, currentLanguage);
                LocalizeAll(true);
            }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                InitializeIfNeeded();
                var index = languageNames.IndexOf(currentLanguage);
                return index < 0 ? string.Empty : languageCodes[index];
            }
        }

        private static bool isRight2Left;

        public static bool IsRight2Left
        {
            get
            {
                InitializeIfNeeded();
                return isRight2Left;
            }
        }

        public static bool IsRTL(string code) => code != null && rtlCodes.Contains(code.Split('-')[0].ToLowerInvariant());

        /// <summary>The term's text in the current (or given) language; null when the term is unknown.</summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            // FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters and
            // localParametersRoot are ignored, so the stored text comes back unchanged, whereas I2
            // would reshape right-to-left text and fill in {[parameter]} tags.
            TryGetTranslation(Term, out var translation, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);
            return translation;
        }

        public static bool TryGetTranslation(string Term, out string Translation, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            InitializeIfNeeded();
            Translation = null;
            if (string.IsNullOrEmpty(Term) || !terms.TryGetValue(Term, out var texts))
            {
                return false;
            }
            var index = languageNames.FindIndex(n => string.Equals(n, overrideLanguage ?? currentLanguage, StringComparison.OrdinalIgnoreCase));
            Translation = index >= 0 && index < texts.Length && !string.IsNullOrEmpty(texts[index])
                ? texts[index]
                : texts.FirstOrDefault(t => !string.IsNullOrEmpty(t));
            return Translation != null;
        }

        public static void LocalizeAll(bool Force = false)
        {
            foreach (var localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(Force);
            }
        }

        internal static void InitializeIfNeeded()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            LoadSource();
            RegisterTargets();

            var saved = PlayerPrefs.GetString(LanguagePrefsKey, string.Empty);
            var index = languageNames.FindIndex(n => string.Equals(n, saved, StringComparison.OrdinalIgnoreCase));
            SelectLanguage(index < 0 ? 0 : index);
        }

        private static void SelectLanguage(int index)
        {
            currentLanguage = index < languageNames.Count ? languageNames[index] : null;
            isRight2Left = currentLanguage != null && IsRTL(languageCodes[index]);
        }

        private static void LoadSource()
        {
            var asset = Resources.Load<TextAsset>(SourceResource);
            if (asset == null)
            {
                Debug.LogWarning("[I2] Resources/" + SourceResource + " not found: no languages or terms");
                return;
            }
            using (var doc = JsonDocument.Parse(asset.text))
            {
                var root = doc.RootElement;
                if (root.TryGetProperty("mLanguages", out var languages))
                {
                    foreach (var language in languages.EnumerateArray())
                    {
                        languageNames.Add(language.GetProperty("Name").GetString());
                        languageCodes.Add(language.TryGetProperty("Code", out var code) ? code.GetString() : string.Empty);
                    }
                }
                if (root.TryGetProperty("mTerms", out var termList))
                {
                    foreach (var term in termList.EnumerateArray())
                    {
                        terms[term.GetProperty("Term").GetString()] =
                            term.GetProperty("Languages").EnumerateArray().Select(t => t.ValueKind == JsonValueKind.String ? t.GetString() : null).ToArray();
                    }
                }
            }
            Debug.Log("[I2] " + languageNames.Count + " languages, " + terms.Count + " terms");
        }

        /// <summary>
        /// Runs the static constructors of the localize targets (the game's own auto-register
        /// themselves there, as Unity's RuntimeInitializeOnLoadMethod would), then adds I2's Text target.
        /// </summary>
        private static void RegisterTargets()
        {
            var core = typeof(ILocalizeTarget).Assembly;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == core || a.GetReferencedAssemblies().Any(r => r.Name == core.GetName().Name)))
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var type in types.Where(t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(ILocalizeTarget).IsAssignableFrom(t)))
                {
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                }
            }
            LocalizeTarget_UnityUI_Text.AutoRegister();
        }
    }
}
