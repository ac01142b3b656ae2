/*
 * Drives a single camera instance between two modes: following the ball each LateUpdate, and
 * tweening with DOTween to a stage's framing. It learns the ball and the stage settings from
 * static Level events and stops following when LevelManager reports a new level.
 * ChangeState(Ready) starts the tween, and Ready is only set when the tween completes, or at once
 * when there is no target stage. InGame cancels the tween and starts following. Every state change
 * is broadcast through a static event as (new, old), and Awake makes the last camera to wake the
 * Instance.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
    public static event Action<CameraState, CameraState> OnCameraStateChanged;

    public Vector3 offset;
    public Vector3 bonusLevelOffset;
    public Vector3 usualSequenceChallengeOffset;
    public bool freezeX;
    public bool freezeY;

    [Header("New level settings")]
    public float newLevelDuration;
    public AnimationCurve newLevelCurve;
    public AnimationCurve newLevelAnglesCurve;

    private StageSettings newStageSettings;

    private Vector3 defaultEulerAngles;

    private Vector3 CameraPosition
    {
        get => transform.position;
        set => transform.position = value;
    }

    private Action updateFollow;

    private Transform followTransform;
    private Vector3 currentOffset;

    private CameraState cameraState;
    private CameraState CurrentCameraState
    {
        set
        {
            // Repeated states are ignored; the event fires before the field changes, so handlers
            // reading CurrentCameraState still see the old state.
            if (value == cameraState)
                return;

            OnCameraStateChanged?.Invoke(value, cameraState);

            cameraState = value;
        }
        get => cameraState;
    }

    public static CameraFollower Instance { get; private set; }

    private Stage targetStage;

    private void Awake()
    {
        Instance = this;
        defaultEulerAngles = transform.eulerAngles;
        // Unique per camera, so Kill calls stop only this camera's stage tween.
        newLevelMoveId = "CameraFollower_newLevelMove_" + GetInstanceID();
        currentOffset = offset;

        Level.OnBallCreated += Level_OnBallCreated;
        Level.OnNextStageReady += Level_OnNextStageReady;
        LevelManager.OnLevelCreated += LevelManager_OnLevelCreated;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;

        Level.OnBallCreated -= Level_OnBallCreated;
        Level.OnNextStageReady -= Level_OnNextStageReady;
        LevelManager.OnLevelCreated -= LevelManager_OnLevelCreated;
        DOTween.Kill(newLevelMoveId);
    }

    private void Level_OnBallCreated(Ball ball)
    {
        followTransform = ball.transform;
    }

    private void Level_OnNextStageReady(Stage newStage)
    {
        // Only the settings change here; the stage the camera flies to is set by
        // UpdateStageTarget.
        if (newStage != null)
            newStageSettings = newStage.StageSettings;
    }

    private void LevelManager_OnLevelCreated(List<Stage> stages)
    {
        updateFollow = null;
    }

    /// <summary>
    /// A new level starts: the camera forgets its state and flies to the first stage, then
    /// reports Ready.
    /// </summary>
    public void SetInitialPosition(Stage stage)
    {
        updateFollow = null;
        // Written to the field, not the property, so resetting to None raises no event and the
        // later Ready is not dropped as a repeat.
        cameraState = CameraState.None;
        UpdateStageTarget(stage);
        MoveToStage();
    }

    /// <summary>
    /// The stage the camera goes to on the next Ready; its type picks the offset.
    /// </summary>
    public void UpdateStageTarget(Stage stage)
    {
        targetStage = stage;
        newStageSettings = stage != null ? stage.StageSettings : null;

        if (stage is BonusStage)
            currentOffset = bonusLevelOffset;
        else if (stage is UsualSequenceChallenge)
            currentOffset = usualSequenceChallengeOffset;
        else
            currentOffset = offset;
    }

    /// <summary>
    /// The object the camera follows while the ball is in play.
    /// </summary>
    public void AddTarget(Transform target)
    {
        followTransform = target;
    }

    public void ChangeState(CameraState state)
    {
        if (state == CameraState.Ready)
        {
            MoveToStage();
            return;
        }

        if (state == CameraState.InGame)
        {
            DOTween.Kill(newLevelMoveId);
            updateFollow = FollowTarget;
        }

        CurrentCameraState = state;
    }

    /// <summary>
    /// Frames the given points (ball and curve while aiming): the camera looks at their centre
    /// from the current offset.
    /// </summary>
    public void SetCameraOnTarget(List<Transform> targets)
    {
        var center = Vector3.zero;
        var count = 0;
        foreach (var target in targets)
        {
            if (target == null)
                continue;
            center += target.position;
            count++;
        }

        if (count == 0)
            return;

        // Only the position moves and rotation is kept; targets at (0,0,0) and (2,0,4) put the
        // camera at (1,0,2) plus the offset. With no live targets it stays where it is.
        CameraPosition = center / count + currentOffset;
    }

    private void FollowTarget()
    {
        if (followTransform == null)
            return;

        var position = followTransform.position + currentOffset;
        // Frozen axes keep the camera's current x or y, so it tracks the target only on the free
        // axes.
        if (freezeX)
            position.x = CameraPosition.x;
        if (freezeY)
            position.y = CameraPosition.y;
        CameraPosition = position;
    }

    private void MoveToStage()
    {
        updateFollow = null;
        DOTween.Kill(newLevelMoveId);

        if (targetStage == null)
        {
            CurrentCameraState = CameraState.Ready;
            return;
        }

        // A zero cameraOffset or cameraEulerAngles in the stage settings counts as unset and falls
        // back to the current offset or to the angles saved in Awake.
        var stageOffset = newStageSettings != null && newStageSettings.cameraOffset != Vector3.zero
            ? newStageSettings.cameraOffset
            : currentOffset;
        var endPosition = targetStage.BallPosition + stageOffset;
        var endAngles = newStageSettings != null && newStageSettings.cameraEulerAngles != Vector3.zero
            ? newStageSettings.cameraEulerAngles
            : defaultEulerAngles;
        var startPosition = CameraPosition;
        var startRotation = transform.rotation;
        var endRotation = Quaternion.Euler(endAngles);

        // Tweens a value from 0 to 1 linearly and reshapes it through the two curves; the
        // unclamped lerps let a curve value above 1 overshoot, so 1.1 puts the camera 10% past
        // endPosition.
        DOTween.To(() => 0f, time =>
            {
                CameraPosition = Vector3.LerpUnclamped(startPosition, endPosition, Evaluate(newLevelCurve, time));
                transform.rotation = Quaternion.SlerpUnclamped(startRotation, endRotation, Evaluate(newLevelAnglesCurve, time));
            }, 1f, newLevelDuration)
            .SetEase(Ease.Linear)
            .SetId(newLevelMoveId)
            .OnComplete(() =>
            {
                // Snaps to the exact end in case the curves do not finish at 1, then reports
                // Ready.
                CameraPosition = endPosition;
                transform.rotation = endRotation;
                CurrentCameraState = CameraState.Ready;
            });
    }

    /// <summary>
    /// An unset curve moves linearly.
    /// </summary>
    private static float Evaluate(AnimationCurve curve, float time)
    {
        return curve != null && curve.length > 0 ? curve.Evaluate(time) : time;
    }

    private void LateUpdate()
    {
        // Following runs in LateUpdate, after this frame's Update calls.
        updateFollow?.Invoke();
    }

    private string newLevelMoveId;
}
