using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CameraFollower : MonoBehaviour
{
    /// <summary>
    /// Arguments are (new state, previous state).
    /// </summary>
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
            // Setting the same state again raises nothing.
            if (value == cameraState)
                return;

            // Raised before the field is assigned, so handlers that read CurrentCameraState still
            // see the previous state.
            OnCameraStateChanged?.Invoke(value, cameraState);

            cameraState = value;
        }
        get => cameraState;
    }

    private void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    private void Level_OnBallCreated(Ball ball)
    {
    }

    private void Level_OnNextStageReady(Stage newStage)
    {
    }

    private void LevelManager_OnLevelCreated(List<Stage> stages)
    {
    }

    private void LateUpdate()
    {
        // LateUpdate runs after this frame's movement, so the camera uses final positions.
        updateFollow?.Invoke();
    }

    private string newLevelMoveId;
}
