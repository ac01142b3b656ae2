using UnityEngine;

public static class ColorExtensions
{
    /// <summary>
    /// The same colour with another alpha.
    /// </summary>
    public static Color WithAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}
