using System;

/// <summary>
/// The answer of the analytics country lookup (AnalyticsManager.CoGetCountry).
/// </summary>
[Serializable]
public class CountryInfo
{
    public string country_code;
}
