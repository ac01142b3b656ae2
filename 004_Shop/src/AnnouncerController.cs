/*
 * Shows on-screen announcers for goals. A ball collision records whether the object hit was on
 * layer 15, and each announcer goal then replaces the previous win announcer with a random prefab
 * from the difficult or the normal list. Bonus-stage goals instead spawn a BonusGoalAnnouncer
 * carrying the coin count, which is not tracked here and removes itself. All handlers hang on
 * static events: they are subscribed in Awake and again on each Level.OnNextStageReady, and
 * dropped in OnDestroy.
 */
using ValmeVex.ExtensionMethods;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class AnnouncerController : MonoBehaviour
{
    [SerializeField]
    private List<BaseAnnouncer> winAnnouncersPrefabs;
    [SerializeField]
    private List<BaseAnnouncer> difficultWinAnnouncerPrefabs;
    [SerializeField]
    private BonusGoalAnnouncer bonusGoalAnnouncerPrefab;
    [SerializeField]
    private Transform announcerTransform;

    private BaseAnnouncer lastWinAnnouncer;
    private bool isDifficultWin;

    private void Awake()
    {
        BallPhysics.OnBallCollided += BallPhysics_OnBallCollided;
        BonusStage.OnBonusGoal += ShowBonusCoinsAnnouncer;
        Level.OnNextStageReady += Level_OnNextStageReady;
    }

    private void BallPhysics_OnBallCollided(Collider other)
    {
        // Overwritten on every ball collision, so the flag reflects only the most recent collider
        // before the goal.
        isDifficultWin = other.gameObject.layer == 15;
    }

    private void Level_OnNextStageReady(Stage stage)
    {
        // The goals' event is static: the handler is subscribed once, whatever the stage.
        FootballGoal.OnAnnouncerGoal -= FootballGoal_OnAnnouncerGoal;
        FootballGoal.OnAnnouncerGoal += FootballGoal_OnAnnouncerGoal;
    }

    private void OnDestroy()
    {
        // The events are static, so they are dropped whatever is left of the level.
        FootballGoal.OnAnnouncerGoal -= FootballGoal_OnAnnouncerGoal;
        Level.OnNextStageReady -= Level_OnNextStageReady;
        BallPhysics.OnBallCollided -= BallPhysics_OnBallCollided;
        BonusStage.OnBonusGoal -= ShowBonusCoinsAnnouncer;
    }

    private void FootballGoal_OnAnnouncerGoal()
    {
        ShowWinAnnouncer();
    }

    private void ShowWinAnnouncer()
    {
        if(lastWinAnnouncer != null)
        {
            Destroy(lastWinAnnouncer.gameObject);
        }

        var announcersPrefabs = isDifficultWin == true 
            ? difficultWinAnnouncerPrefabs 
            : winAnnouncersPrefabs;
        var winAnnouncerPrefab = announcersPrefabs.RandomValue();
        lastWinAnnouncer = Instantiate(winAnnouncerPrefab, announcerTransform.position, Quaternion.identity);
        // Parenting comes before Initialize, because Initialize moves the announcer's parent
        // RectTransform to the screen point.
        lastWinAnnouncer.transform.SetParentWithOriginalScale(announcerTransform);
        lastWinAnnouncer.Initialize(Camera.main.WorldToScreenPoint(announcerTransform.position));
        lastWinAnnouncer.Show();
    }

    private void ShowBonusCoinsAnnouncer(Vector3 position, int coinsCount)
    {
        var announcer = Instantiate(bonusGoalAnnouncerPrefab, position, Quaternion.identity);
        announcer.transform.SetParentWithOriginalScale(announcerTransform);
        announcer.Initialize(Camera.main.WorldToScreenPoint(announcerTransform.position));
        announcer.SetCoinsCount(coinsCount);
        announcer.Show();
    }
}
