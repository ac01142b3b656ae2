using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A part coloured with a colour and a gradient colour; an Image on it shows the main colour.
/// </summary>
public class CubeBodyPart : MonoBehaviour
{
    public Color Color { get; private set; } = Color.white;
    public Color GradientColor { get; private set; } = Color.white;

    public static void ChangeColor(CubeBodyPart part, Color color, Color gradientColor)
    {
        if (part == null)
        {
            return;
        }
        part.Color = color;
        part.GradientColor = gradientColor;
        Image image = part.GetComponent<Image>();
        if (image != null)
        {
            image.color = color;
        }
    }
}
