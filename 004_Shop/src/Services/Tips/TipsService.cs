using UnityEngine;

namespace Services.Tips
{
    public enum TipsSKU
    {
        THERD_DEATH,
        FOUTH_DEATH
    }

    /// <summary>
    /// Each tip is shown once; shown tips are kept in PlayerPrefs under "tip_shown_&lt;sku&gt;".
    /// </summary>
    public static class TipsService
    {
        public const int THERD_DEATH_LEVEL = 3;
        public const int FOUTH_DEATH_LEVEL = 4;

        public static bool CheckTip(TipsSKU tip)
        {
            return PlayerPrefs.GetInt("tip_shown_" + tip, 0) == 0;
        }

        public static void MarkShown(TipsSKU tip)
        {
            PlayerPrefs.SetInt("tip_shown_" + tip, 1);
        }
    }
}
