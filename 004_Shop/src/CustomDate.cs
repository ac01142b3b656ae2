/*
 * Converts a serializable year, month and day into a DateTime eighteen years later, with the year
 * raised to at least 1950.
 */
using System;
using UnityEngine;

[Serializable]
public struct CustomDate
{
    public int year;

    public int month;

    public int day;

    public DateTime ToDateTime(bool roundInBig)
    {
        if (roundInBig)
        {
            if (day == 15)
                Debug.LogError("check date");

            // Day becomes 15 except in February; e.g. 1940-3-10 gives 1950-3-15, then 1968-3-15.
            return new DateTime(Mathf.Max(1950, year), month, month == 2 ? day : 15).AddYears(18);
        }
        else
        {
            return new DateTime(Mathf.Max(1950, year), month, day).AddYears(18);
        }
    }
}
