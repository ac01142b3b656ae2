/*
 * Serializable pair of a country name and its country code.
 */
using System;

[Serializable]
public class GeoData
{
    public string country;
    public string countryCode;
}
