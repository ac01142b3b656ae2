using UnityEngine;

/// <summary>
/// Player data settings; Quality holds the graphics quality the player picked, if any, in
/// PlayerPrefs under "quality_level".
/// </summary>
public class DataManager
{
    public static DataManager Instance { get; } = new DataManager();

    public QualityData Quality { get; } = new QualityData();

    public class QualityData
    {
        private const string QUALITY_LEVEL = "quality_level";

        public bool IsQualitySelectedByUser => PlayerPrefs.HasKey(QUALITY_LEVEL);

        public int ProjectQualityLevel => PlayerPrefs.GetInt(QUALITY_LEVEL, 0);
    }
}
