using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A part coloured with a colour and a gradient colour; an Image on it shows the main colour.
/// </summary>
public class CubeBodyPart : MonoBehaviour
{
    public static void ChangeColor(CubeBodyPart part, Color color, Color gradientColor)
    {
        if (part == null)
        {
            return;
        }
        Image image = part.GetComponent<Image>();
        if (image != null)
        {
            image.color = color;
        }
    }
}
