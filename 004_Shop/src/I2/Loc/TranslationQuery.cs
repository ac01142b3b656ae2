/*
 * Carries a translation request's original and working text, source language code, target language
 * codes, results and tags.
 */
using I2.Loc;
using UnityEngine;


namespace I2.Loc
{
public struct TranslationQuery
{
    public string OrigText;
    public string Text;
    public string LanguageCode;
    public string[] TargetLanguagesCode;
    public string[] Results;
    public string[] Tags;
}
}
