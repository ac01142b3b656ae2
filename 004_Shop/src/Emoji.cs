/*
 * Animates an emoji bubble above a character. It starts at zero scale, turns to face the main
 * camera every frame, and on a new stage, a hit, a goal or a knock-down shows a random sprite from
 * the matching list. Each show grows the image, holds for showTime and shrinks it again. All waits
 * and animations share one DOTween sequence, and each new request kills the current one, so the
 * latest request wins. Flags gate requests: a knock-down blocks all of them until DeadScreen
 * reports a reborn, a goal blocks hit emojis, and a shown bubble blocks new-stage greetings.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Emoji : MonoBehaviour
{
    [SerializeField] private float animTime;
    [SerializeField] private AnimationCurve showCurve;

    [SerializeField] private float minDelayTime;
    [SerializeField] private float maxDelayTime;
    [SerializeField] private float showTime;

    [SerializeField] private SpriteRenderer emojiImage;
    [SerializeField] private SpriteRenderer emojiBackImage;

    [SerializeField] private List<Sprite> idleSprites;
    [SerializeField] private List<Sprite> collisionSprites;
    [SerializeField] private List<Sprite> goalSprites;

    [SerializeField] private float goalSpeedCoefficient;
    [SerializeField] private float goalScaleCoefficient;

    [SerializeField] private float collisionSpeedCoefficient;
    [SerializeField] private float collisionScaleCoefficient;

    [SerializeField] private float minDelayForStartShow;
    [SerializeField] private float maxDelayForStartShow;

    private bool isShow = false;
    private bool isDie = false;
    private bool isGoal = false;
    private bool isNotHumanChallenge = false;

    private Transform cameraTransform;

    private float delayForStartShow;

    private Sequence sequence;
    private Vector3 emojiImageScale;

    private void Awake()
    {
        // Read in Awake, before Start shrinks the image to zero, so it keeps the prefab's full
        // scale.
        emojiImageScale = emojiImage.transform.localScale;
    }

    private void Start()
    {
        cameraTransform = Camera.main != null ? Camera.main.transform : null;
        DeadScreen.OnReborn += DeadScreenOnReborn;
        emojiImage.transform.localScale = Vector3.zero;
        if (emojiBackImage != null)
            emojiBackImage.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// After a reborn the character stands again: the bubble is cleared and can show anew.
    /// </summary>
    private void DeadScreenOnReborn()
    {
        isDie = false;
        isGoal = false;
        Hide();
    }
    
    /// <summary>
    /// The bubble always faces the camera.
    /// </summary>
    private void Update()
    {
        if (cameraTransform != null)
            transform.rotation = cameraTransform.rotation;
    }

    /// <summary>
    /// Now and then a character greets a new stage with an idle emoji, after a random delay.
    /// </summary>
    public void ShowOnNewStage()
    {
        if (isDie || isShow)
            return;

        // isShow becomes true only when Show runs after the delay, so a second call during the
        // delay passes the check and restarts the wait with a new random delay.
        delayForStartShow = Random.Range(minDelayForStartShow, maxDelayForStartShow);
        StartDelay();
    }

    public void ShowOnGoal()
    {
        if (isDie)
            return;

        isGoal = true;
        SetSprite(FindRandomSprite(goalSprites));
        Show(goalSpeedCoefficient, goalScaleCoefficient);
    }
    
    public void ShowOnTarget()
    {
        if (isDie || isGoal)
            return;

        SetSprite(FindRandomSprite(collisionSprites));
        Show(collisionSpeedCoefficient, collisionScaleCoefficient);
    }

    /// <summary>
    /// A knocked-down character shows its last emoji; after that it shows none until a reborn.
    /// </summary>
    public void ShowOnRagdoll()
    {
        if (isDie)
            return;

        SetSprite(FindRandomSprite(collisionSprites));
        Show(collisionSpeedCoefficient, collisionScaleCoefficient);
        // Set after Show, so this call still shows its emoji while later calls return.
        isDie = true;
    }

    private Sprite FindRandomSprite(List<Sprite> sprites)
    {
        if (sprites == null || sprites.Count == 0)
            return null;
        // The int overload excludes the maximum, so the index runs from 0 to Count-1; an empty or
        // null list yields a null sprite.
        return sprites[Random.Range(0, sprites.Count)];
    }

    private void SetSprite(Sprite sprite)
    {
        emojiImage.sprite = sprite;
    }

    private void OnDestroy()
    {
        DeadScreen.OnReborn -= DeadScreenOnReborn;
        sequence?.Kill();
    }

    private void Show(float speedCoefficient = 1f, float scaleCoefficient = 1f)
    {
        isShow = true;
        sequence?.Kill();

        // Non-positive coefficients fall back to 1; animTime 0.4 with speed 2 gives a 0.2 s grow.
        var speed = speedCoefficient > 0 ? speedCoefficient : 1f;
        var scale = scaleCoefficient > 0 ? scaleCoefficient : 1f;
        var time = animTime / speed;

        emojiImage.transform.localScale = Vector3.zero;
        sequence = DOTween.Sequence();
        var showTween = emojiImage.transform.DOScale(emojiImageScale * scale, time);
        if (showCurve != null && showCurve.length > 0)
            showTween.SetEase(showCurve);
        sequence.Append(showTween);
        if (emojiBackImage != null)
            sequence.Join(emojiBackImage.transform.DOScale(Vector3.one * scale, time));
        sequence.AppendInterval(showTime);
        // Hide shrinks over the full animTime, whatever the speed coefficient.
        sequence.AppendCallback(() => Hide());
        // SetLink kills the sequence when the game object is destroyed.
        sequence.SetLink(gameObject);
    }

    private void StartDelay()
    {
        Wait(delayForStartShow, () =>
        {
            SetSprite(FindRandomSprite(idleSprites));
            Show();
        });
    }

    private void Wait(float waitTime, Action callback = null)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        sequence.AppendInterval(waitTime);
        sequence.AppendCallback(() => callback?.Invoke());
        sequence.SetLink(gameObject);
    }

    public void Hide(Action callback = null)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        sequence.Append(emojiImage.transform.DOScale(Vector3.zero, animTime));
        if (emojiBackImage != null)
            sequence.Join(emojiBackImage.transform.DOScale(Vector3.zero, animTime));
        sequence.AppendCallback(() =>
        {
            // isShow clears only when the shrink completes; if a new Show kills this sequence
            // first, the flag stays as that Show set it.
            isShow = false;
            callback?.Invoke();
        });
        sequence.SetLink(gameObject);
    }
}
