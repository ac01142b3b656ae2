/*
 * Drives the map screen: the play button clears the generated map and loads a level, and a hint
 * image bobs up and down until the player starts a swipe. Start records the hint's resting height
 * before the first animation. The swipe-begin handler hides the hint and unsubscribes itself; when
 * swiping becomes available again, the hint reappears and the animation restarts, subscribing once
 * more.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MapUI : MonoBehaviour
{
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private Image cameraTutorialAnimation;
    [SerializeField]
    private float yOffset;
    [SerializeField]
    private AnimationInfo yOffsetAnimationInfo;
    [SerializeField]
    private float tappedScale;
    [SerializeField]
    private AnimationInfo tapAnimationInfo;

    private float beginYAnchoredPosition;

    private void Awake()
    {
        playButton.onClick.AddListener(() => { LevelManager.Get.MapGenerator.Clear();  LevelManager.Get.LoadLevel();  });
        MapSwipeController.OnSwipeAvailable += MapSwipeControllerOnSwipeAvailable;
    }

    private void Start()
    {
        // The base for every later run, so a restart targets the same height even if it begins
        // from a raised point: base 100 and yOffset 40 give an end of 140 each time.
        beginYAnchoredPosition = cameraTutorialAnimation.rectTransform.anchoredPosition.y;
        StartAnimation();
    }

    private void OnDestroy()
    {
        // Also removed here in case the hint was never swiped away.
        MapSwipeController.OnBeginSwipe -= MapSwipeControllerOnBeginSwipe;
        MapSwipeController.OnSwipeAvailable -= MapSwipeControllerOnSwipeAvailable;
        cameraTutorialAnimation.rectTransform.DOKill();
    }

    private void StartAnimation()
    {
        var translateAnimationInfo = yOffsetAnimationInfo;
        var curve = translateAnimationInfo.AnimationCurve;
        var duration = translateAnimationInfo.Duration;

        float endPosition = beginYAnchoredPosition + yOffset;

        // Yoyo loops run back and forth without end, so the one started before goes first.
        // Independent update keeps the hint moving when timeScale is 0.
        cameraTutorialAnimation.rectTransform.DOKill();
        var tween = cameraTutorialAnimation.rectTransform
            .DOAnchorPosY(endPosition, duration)
            .SetEase(curve)
            .SetLoops(int.MaxValue, LoopType.Yoyo)
            .SetUpdate(isIndependentUpdate: true);
        
        var tapAnimationCurve = tapAnimationInfo.AnimationCurve;
        var tapAnimationDuration = tapAnimationInfo.Duration;

        // Subscribed here rather than in Awake so each restart re-arms the hide after the handler
        // removed itself.
        MapSwipeController.OnBeginSwipe += MapSwipeControllerOnBeginSwipe;
    }

    private void MapSwipeControllerOnBeginSwipe(UnityEngine.EventSystems.PointerEventData eventData)
    {
        cameraTutorialAnimation.gameObject.SetActive(false);
        MapSwipeController.OnBeginSwipe -= MapSwipeControllerOnBeginSwipe;
    }

    private void MapSwipeControllerOnSwipeAvailable()
    {
        cameraTutorialAnimation.gameObject.SetActive(true);
        StartAnimation();
    }
}
