using UnityEngine;

/// <summary>
/// Stretches its object across the screen's width relative to the reference aspect.
/// </summary>
public class Rescaler : MonoBehaviour
{
    [SerializeField] private float referenceAspect = 9f / 16f;

    public void Rescale()
    {
        var aspect = (float)Screen.width / Screen.height;
        var scale = transform.localScale;
        scale.x *= aspect / referenceAspect;
        transform.localScale = scale;
    }
}
