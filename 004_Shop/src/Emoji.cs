using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Emoji bubble shown over a character, with separate sprite pools for idle, collision and goal
/// reactions.
/// </summary>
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

    /// <summary>
    /// A single DOTween sequence handle for this emoji.
    /// </summary>
    private Sequence sequence;
    private Vector3 emojiImageScale;

    private void Awake()
    {
        // Cached in Awake, before any show animation can run, so it keeps the scale set on the
        // prefab.
        emojiImageScale = emojiImage.transform.localScale;
    }

    private void DeadScreenOnReborn()
    {
    }
    
    private void Update()
    {
    }

    public void ShowOnNewStage()
    {
    }

    public void ShowOnGoal()
    {
    }
    
    public void ShowOnTarget()
    {
    }

    public void ShowOnRagdoll()
    {
    }

    private Sprite FindRandomSprite(List<Sprite> sprites)
    {
        return null;
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// The defaults of 1 keep the base speed and scale. The goal and collision coefficients are the
    /// tuned alternatives.
    /// </summary>
    private void Show(float speedCoefficient = 1f, float scaleCoefficient = 1f)
    {
    }

    private void StartDelay()
    {
    }

    private void Wait(float waitTime, Action callback = null)
    {
    }

    public void Hide(Action callback = null)
    {
    }
}
