using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Scrollable map camera that moves along z between bounds derived from the goal range.
/// </summary>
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
    /// The animation bounds are offsets around endZMapPosition only.
    /// </summary>
    private float MinZAnimationPosition => endZMapPosition - minZAnimationOffset;
    private float MaxZAnimationPosition => endZMapPosition + maxZAnimationOffset;
    /// <summary>
    /// The drag limits are begin minus minZOffset and end plus maxZOffset. For example, begin 5,
    /// end 55 and offsets of 1 give 4 to 56.
    /// </summary>
    private float MinZPosition => beginZMapPosition - minZOffset;
    private float MaxZPosition => endZMapPosition + maxZOffset;

    public void SetBeginInfo(Vector3 ballPosition, float minZPosition, float maxZPosition)
    {
        var cameraPosition = transform.position;

        // Only z follows the ball, shifted back by ballOffset.z. The camera's x and y are kept.
        ballPosition -= ballOffset;
        cameraPosition.z = ballPosition.z;
        transform.position = cameraPosition;

        beginZMapPosition = minZPosition;
        endZMapPosition = maxZPosition;
    }

    private void Awake()
    {
        
    }

    private void MapSwipeController_OnEndSwipe(PointerEventData eventData)
    {
        ContinueCameraMove();
    }

    private void MapSwipeController_OnSwipe(PointerEventData eventData)
    {
        // A vertical screen drag moves the camera along z.
        float deltaY = eventData.delta.y;

        // Any running animation is stopped first so it does not fight the manual move.
        StopCameraAnimation();
        MoveCamera(deltaY, MinZPosition, MaxZPosition);
    }

    private void OnDestroy()
    {
    }

    public void StartMove(Vector3 lastGoalPosition, Vector3 nextLevelBallPosition)
    {
        
    }

    private void MoveCamera(float yDeltaDrag, float minZPosition, float maxZPosition)
    {
        
    }

    private void StartCameraBorderAnimation()
    {
       
    }

    private void StopCameraAnimation()
    {
      
    }

    private void ContinueCameraMove()
    {
       
    }
}
