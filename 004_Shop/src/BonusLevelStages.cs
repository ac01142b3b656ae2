/*
 * Shows the bonus level's balls. Show sets every ball image to the full sprite and the shot count
 * to zero, and each BonusStage shot swaps the next ball to the empty sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BonusLevelStages : StagesBar
{
    [SerializeField] private List<Image> ballsImage;
    [SerializeField] private Sprite fullBall;
    [SerializeField] private Sprite unfullBall;
    private int shotsCount;
    
    public override void Show()
    {
        base.Show();
        foreach (var image in ballsImage)
        {
            image.sprite = fullBall;
        }

        shotsCount = 0;
    }

    public override void SubscribeOnEvents()
    {
        base.SubscribeOnEvents();
        BonusStage.OnShot += BonusStageOnShot;
    }

    public override void UnsubscribeOnEvents()
    {
        base.UnsubscribeOnEvents();
        BonusStage.OnShot -= BonusStageOnShot;
    }

    private void BonusStageOnShot()
    {
        // shotsCount counts the shots since the last Show and picks the ball image to empty next.
        ballsImage[shotsCount].sprite = unfullBall;
        shotsCount++;
    }
}
