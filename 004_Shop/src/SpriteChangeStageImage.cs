/*
 * Stage marker that swaps sprites instead of animating: Fill shows the full sprite, Reset shows
 * the empty one, and HalfFill changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteChangeStageImage : BaseStageImage
{
    [SerializeField] private Image filledImage;
    [SerializeField] private Sprite fullSprite;
    [SerializeField] private Sprite emptySprite;

    public override void Fill()
    {
        filledImage.sprite = fullSprite;
    }

    public override void HalfFill()
    {
        
    }

    public override void Reset()
    {
        filledImage.sprite = emptySprite;
    }
}
