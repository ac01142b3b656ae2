/*
 * Forwards drag events on this object as static swipe events. It also raises OnSwipeAvailable once
 * both the ball-in-place and camera-ready signals have arrived, in either order.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Controlls swiping for the map.
/// </summary>
public class MapSwipeController : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public static event Action<PointerEventData> OnBeginSwipe;
    public static event Action<PointerEventData> OnEndSwipe;
    public static event Action<PointerEventData> OnSwipe;

    public static event Action OnSwipeAvailable;

    /// <summary>
    /// Never reset, so once both are set, every further signal raises OnSwipeAvailable again.
    /// </summary>
    private bool isBallReady = false;
    private bool isCameraReady = false;

    private void Awake()
    {
        Map.OnBallInNeededPlace += Map_OnBallInNeededPlace;
        MapCameraController.OnCameraReady += MapCameraController_OnCameraReady;
    }

    private void OnDestroy()
    {
        Map.OnBallInNeededPlace -= Map_OnBallInNeededPlace;
        MapCameraController.OnCameraReady -= MapCameraController_OnCameraReady;
    }

    /// <summary>
    /// isForce is not used.
    /// </summary>
    private void Map_OnBallInNeededPlace(bool isForce)
    {
        isBallReady = true;

        CheckSwipeAvailability();
    }

    private void MapCameraController_OnCameraReady()
    {
        isCameraReady = true;

        CheckSwipeAvailability();
    }

    public void OnDrag(PointerEventData eventData) => OnSwipe?.Invoke(eventData);

    public void OnBeginDrag(PointerEventData eventData) => OnBeginSwipe?.Invoke(eventData);

    public void OnEndDrag(PointerEventData eventData) => OnEndSwipe?.Invoke(eventData);

    private void CheckSwipeAvailability()
    {
        if (isCameraReady && isBallReady)
        {
            OnSwipeAvailable?.Invoke();
        }
    }
}
