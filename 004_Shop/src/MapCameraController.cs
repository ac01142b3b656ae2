/*
 * Moves the map camera along z only, keeping its x and y. SetBeginInfo lines the camera up with
 * the ball and stores the range Map computed. Swipes then drag the camera within that range; at
 * swipe end it glides on, then eases back inside the animation bounds. StartMove flies from one z
 * to another. Every tween is tagged with this, so a new swipe or StartMove kills whatever is
 * running. OnCameraReady fires after SetBeginInfo and when StartMove's tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class MapCameraController : MonoBehaviour
{
    public static event System.Action OnCameraReady;

    [Header("Animation")]
    [SerializeField]
    private AnimationInfo moveAnimationInfo;
    [SerializeField]
    private float moveToGoalsSpeed = 5f;
    [SerializeField]
    private AnimationInfo moveToFinalGoalsAnimationInfo;

    /// <summary>
    /// Only its z is used: the camera sits at the target z minus ballOffset.z.
    /// </summary>
    [SerializeField]
    private Vector3 ballOffset;

    [Header("Delta")]
    [SerializeField]
    private AnimationInfo cameraEndDragAnimationInfo;
    [SerializeField]
    private AnimationInfo cameraContinueMoveAnimationInfo;

    [Header("Values")]
    [SerializeField]
    private float zPositionBy1Drag = 100f;
    /// <summary>
    /// Caps the z change recorded from one swipe event, which sets the glide speed after release.
    /// </summary>
    [SerializeField]
    private float maxZDistanceByTime = 0.2f;
    [SerializeField]
    private float maxZOffset = 1f;
    [SerializeField]
    private float minZOffset = 1f;
    [SerializeField]
    private float maxZAnimationOffset;
    [SerializeField]
    private float minZAnimationOffset;
    

    private float beginZMapPosition;
    private float endZMapPosition;
    private float lastDeltaZ;

    /// <summary>
    /// The animation bounds are measured from the far end only. With begin 0, end 20, minZOffset
    /// and maxZOffset of 1, minZAnimationOffset 5 and maxZAnimationOffset 0, drags stay in [-1,
    /// 21], and a camera left at z 5 eases to 15.
    /// </summary>
    private float MinZAnimationPosition => endZMapPosition - minZAnimationOffset;
    private float MaxZAnimationPosition => endZMapPosition + maxZAnimationOffset;
    private float MinZPosition => beginZMapPosition - minZOffset;
    private float MaxZPosition => endZMapPosition + maxZOffset;

    public void SetBeginInfo(Vector3 ballPosition, float minZPosition, float maxZPosition)
    {
        var cameraPosition = transform.position;

        ballPosition -= ballOffset;
        cameraPosition.z = ballPosition.z;
        transform.position = cameraPosition;

        beginZMapPosition = minZPosition;
        endZMapPosition = maxZPosition;
        OnCameraReady?.Invoke();
    }

    private void Awake()
    {
        MapSwipeController.OnSwipe += MapSwipeController_OnSwipe;
        MapSwipeController.OnEndSwipe += MapSwipeController_OnEndSwipe;
    }

    private void MapSwipeController_OnEndSwipe(PointerEventData eventData)
    {
        ContinueCameraMove();
    }

    private void MapSwipeController_OnSwipe(PointerEventData eventData)
    {
        float deltaY = eventData.delta.y;

        // Kills any running tween so the drag is not fought by a glide or border ease.
        StopCameraAnimation();
        MoveCamera(deltaY, MinZPosition, MaxZPosition);
    }

    private void OnDestroy()
    {
        MapSwipeController.OnSwipe -= MapSwipeController_OnSwipe;
        MapSwipeController.OnEndSwipe -= MapSwipeController_OnEndSwipe;
        DOTween.Kill(this);
    }

    /// <summary>
    /// Flies the camera from the last goal to the next level's ball, then reports ready.
    /// </summary>
    public void StartMove(Vector3 lastGoalPosition, Vector3 nextLevelBallPosition)
    {
        StopCameraAnimation();
        var startZ = lastGoalPosition.z - ballOffset.z;
        var endZ = nextLevelBallPosition.z - ballOffset.z;
        SetCameraZ(startZ);
        // Duration follows distance: 10 units at speed 5 take 2 seconds, and a speed of zero or
        // less jumps at once.
        var duration = moveToGoalsSpeed > 0 ? Mathf.Abs(endZ - startZ) / moveToGoalsSpeed : 0f;

        DOTween.To(() => transform.position.z, SetCameraZ, endZ, duration)
            .SetEase(moveToFinalGoalsAnimationInfo != null ? moveToFinalGoalsAnimationInfo.Ease : Ease.Linear)
            .SetId(this)
            .OnComplete(() => OnCameraReady?.Invoke());
    }

    /// <summary>
    /// A drag of zPositionBy1Drag pixels moves the camera one unit along z, within the bounds.
    /// </summary>
    private void MoveCamera(float yDeltaDrag, float minZPosition, float maxZPosition)
    {
        var z = transform.position.z;
        var newZ = Mathf.Clamp(z - yDeltaDrag / zPositionBy1Drag, minZPosition, maxZPosition);
        // At a bound the recorded delta shrinks, so pushing against an edge leaves little glide.
        lastDeltaZ = Mathf.Clamp(newZ - z, -maxZDistanceByTime, maxZDistanceByTime);
        SetCameraZ(newZ);
    }

    /// <summary>
    /// Past the animation bounds the camera eases back inside them.
    /// </summary>
    private void StartCameraBorderAnimation()
    {
        var z = transform.position.z;
        var targetZ = Mathf.Clamp(z, MinZAnimationPosition, MaxZAnimationPosition);
        targetZ = Mathf.Clamp(targetZ, MinZPosition, MaxZPosition);
        if (Mathf.Approximately(z, targetZ))
            return;

        DOTween.To(() => transform.position.z, SetCameraZ, targetZ, AnimationTime(cameraEndDragAnimationInfo))
            .SetEase(cameraEndDragAnimationInfo != null ? cameraEndDragAnimationInfo.Ease : Ease.OutQuad)
            .SetId(this);
    }

    private void StopCameraAnimation()
    {
        DOTween.Kill(this);
    }

    /// <summary>
    /// After a swipe the camera glides on in the swipe's direction, then keeps to the bounds.
    /// </summary>
    private void ContinueCameraMove()
    {
        // lastDeltaZ is read as one frame's movement. With 0.2, a deltaTime of 0.02 and a 0.5 s
        // glide, the target is 5 units on, then clamped. The floor on deltaTime avoids dividing by
        // zero.
        var targetZ = Mathf.Clamp(transform.position.z + lastDeltaZ / Mathf.Max(Time.deltaTime, 0.0001f) * AnimationTime(cameraContinueMoveAnimationInfo),
            MinZPosition, MaxZPosition);

        // If a new swipe kills this glide, its OnComplete does not run, so no border ease follows.
        DOTween.To(() => transform.position.z, SetCameraZ, targetZ, AnimationTime(cameraContinueMoveAnimationInfo))
            .SetEase(cameraContinueMoveAnimationInfo != null ? cameraContinueMoveAnimationInfo.Ease : Ease.OutQuad)
            .SetId(this)
            .OnComplete(StartCameraBorderAnimation);
    }

    private static float AnimationTime(AnimationInfo animationInfo) => animationInfo != null ? animationInfo.AnimationTime : 0f;

    private void SetCameraZ(float z)
    {
        var position = transform.position;
        position.z = z;
        transform.position = position;
    }
}
