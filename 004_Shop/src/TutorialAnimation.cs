/*
 * Plays a hint animation near the ball until the player drags a qualifying shot. Start reads the
 * ball from the current stage of LevelManager, subscribes to the drag event and places the hidden
 * image once. After delayForStart the image shrinks to downScale, slides left and fades in; after
 * delayBetweenAnimations it scales to endScale, slides further left and fades out. A drag that
 * meets every condition in the handler destroys the object, which also unsubscribes it.
 */
using ValmeVex.ExtensionMethods;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialAnimation : MonoBehaviour
{
    [SerializeField]
    private Image tutorialImage;
    [SerializeField]
    private float delayForStart;
    [SerializeField]
    private float delayBetweenAnimations;
    [SerializeField]
    private float centerInterval;

    [Header("Settings for down scale animation")]
    [SerializeField]
    private float downScale;
    [SerializeField]
    private AnimationInfo downScaleAnimationInfo;

    [Space]
    [Header("Settings for x distance animation")]
    [SerializeField]
    private float xAnimationDistance;
    [SerializeField]
    private AnimationInfo distanceAnimationInfo;

    [Space]
    [Header("Settings for end scale animation")]
    [SerializeField]
    private float endScale;
    [SerializeField]
    private AnimationInfo endScaleAnimationInfo;

    private Camera mainCamera;
    /// <summary>
    /// Guards against placing and starting the animation twice.
    /// </summary>
    private bool isAnimationStarted;
    private Ball ball;
    private Color color;

    private void Awake()
    {
        mainCamera = Camera.main;
        color = tutorialImage.color;
    }

    private void Start()
    {
        var levelManager = LevelManager.Instance;
        ball = levelManager.CurrentStage.Ball;
        BezieControll.OnBallDrag += BezieControll_OnBallDrag;
        TryStartAnimation();
    }

    private void OnDestroy()
    {
        BezieControll.OnBallDrag -= BezieControll_OnBallDrag;
    }

    private void TryStartAnimation()
    {
        if (isAnimationStarted == true)
        {
            return;
        }
        isAnimationStarted = true;

        var screenPoint = mainCamera.WorldToScreenPoint(ball.transform.position);
        // Margin width as a fraction of the screen: with a width of 1000 and centerInterval 0.2,
        // it is 200 pixels.
        var xCenterInterval = Screen.width * centerInterval;
        var currentTutorialImagePosition = new Vector2(screenPoint.x, -screenPoint.y);
        // A ball inside a margin is pushed out further by the same gap: x 150 becomes 100, and on
        // the right x 900 becomes 1000.
        if (screenPoint.x < xCenterInterval)
        {
            currentTutorialImagePosition.x -= (xCenterInterval - screenPoint.x);
        }
        else if (screenPoint.x > Screen.width - xCenterInterval)
        {
            currentTutorialImagePosition.x += screenPoint.x - (Screen.width - xCenterInterval);
        }
        tutorialImage.rectTransform.anchoredPosition = currentTutorialImagePosition;

        // The image stays invisible through delayForStart; the first phase fades it in.
        color.a = 0.0f;
        tutorialImage.color = color;

        StartCoroutine(Helper.DelayForBeginCreator(() => StartAnimation(currentTutorialImagePosition), delayForStart));
    }

    private void StartAnimation(Vector2 currentTutorialImagePosition)
    {
        ScaleTween(tutorialImage.rectTransform, downScale, downScaleAnimationInfo);
        // The parameter is captured by the closures and shared by both x tweens, which copy it to
        // the image on each update.
        var xTween = DOTween.To(() => currentTutorialImagePosition.x,
            value => currentTutorialImagePosition.x = value,
            currentTutorialImagePosition.x - xAnimationDistance,
            distanceAnimationInfo.AnimationTime).
            SetEase(distanceAnimationInfo.Ease).
            OnUpdate(() =>
            {
                tutorialImage.rectTransform.anchoredPosition = currentTutorialImagePosition;
            });

        var colorTween = DOTween.To(() => color.a,
            value => color.a = value,
            1.0f,
            downScaleAnimationInfo.AnimationTime).
            SetEase(Ease.Linear).
            OnUpdate(() =>
            {
                tutorialImage.color = color;
            }).
            SetLink(tutorialImage.gameObject);

        // The second phase reads its targets when it starts: if the first slide has reached x 50
        // with a distance of 50, the second ends at 0.
        StartCoroutine(Helper.DelayForBeginCreator(() =>
        {
            ScaleTween(tutorialImage.rectTransform, endScale, endScaleAnimationInfo);
            DOTween.To(() => currentTutorialImagePosition.x,
            value => currentTutorialImagePosition.x = value,
            currentTutorialImagePosition.x - xAnimationDistance,
            endScaleAnimationInfo.AnimationTime).
            SetEase(endScaleAnimationInfo.Ease).
            OnUpdate(() =>
            {
                tutorialImage.rectTransform.anchoredPosition = currentTutorialImagePosition;
            });
            DOTween.To(() => color.a,
            value => color.a = value,
            0.0f,
            endScaleAnimationInfo.AnimationTime).
            SetEase(Ease.Linear).
            OnUpdate(() =>
            {
                tutorialImage.color = color;
            }).
            SetLink(tutorialImage.gameObject);
        },
        delayBetweenAnimations));
    }

    private Tween ScaleTween(Transform imageTransform, float endValue, AnimationInfo animationInfo)
    {
        // Tweens localScale.x and writes it back to x and y together, keeping the image's scale
        // uniform.
        return DOTween.To(() => imageTransform.localScale.x,
            value => imageTransform.localScale = Vector2.one * value,
            endValue,
            animationInfo.AnimationTime).
            SetEase(animationInfo.Ease).
            OnUpdate(() =>
            {
                imageTransform.localScale = Vector2.one * imageTransform.localScale.x;
            }).
            SetLink(tutorialImage.gameObject);
    }

    private void BezieControll_OnBallDrag(bool isShotAvailable, BezieCurve bezieCurve)
    {
        // Removes the tutorial only when a shot is available, the ball's intensity is positive,
        // the selected curve point index is 2 and the curve has no bounce.
        if (isShotAvailable == true && 
            ball.BezieControll.Intensity > 0.0f && 
            bezieCurve.SelectedPointIndex == 2 && 
            bezieCurve.Bounce == 0)
        {
            Destroy(gameObject);
        }
    }
}
