using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one sprite on every sprite renderer it holds.
/// </summary>
public class SimpleImagesHandler : MonoBehaviour
{
    [SerializeField] private List<SpriteRenderer> spriteRenderers;

    public void SetSprite(Sprite sprite)
    {
        if (spriteRenderers == null)
            return;
        foreach (var spriteRenderer in spriteRenderers)
        {
            if (spriteRenderer != null)
                spriteRenderer.sprite = sprite;
        }
    }
}
