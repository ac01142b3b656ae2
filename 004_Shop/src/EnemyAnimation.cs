/*
 * Drives the animator's Forward and Right floats from the rigidbody's velocity along the body's
 * own axes, eased each fixed step. The caller must call SetAnimator and then Play before
 * FixedUpdate runs, because Play caches the rigidbody and the hashed ids that FixedUpdate uses. A
 * dance branch sets a random DanceChance and fires Dance. An EnemyAnimationEvent ends the dance by
 * firing Move.
 */
using System;
using UnityEngine;

public class EnemyAnimation : MonoBehaviour, IAnimation
{
    private const string FORWARD_VALUE = "Forward";
    private const string RIGHT_VALUE = "Right";
    private const string DANCE_TRIGGER = "Dance";
    private const string DANCE_CHANCE = "DanceChance";
    private const string MOVE_TRIGGER = "Move";
    private const string IDLE = "Idle";

    [SerializeField] private bool useDanceSpeed;
    [SerializeField] private float danceSpeedCoefficient;
    [SerializeField] private bool useSpeed;
    [SerializeField] private float speedCoefficient;
    [SerializeField] private RuntimeAnimatorController controller;
    [SerializeField] private float timeForDanceAnimation;

    private Vector3 lastPosition;
    private Animator animator;
    private Rigidbody mainRigidbody;
    private float lastForwardSpeed;
    private float lastRightSpeed;
    private float lastRightAnimationValue;
    private float lastForwardAnimationValue;
    private bool isDance;
    private float forwardValue;
    private float rightValue;

    /// <summary>
    /// Set by Play; until then both stay 0.
    /// </summary>
    private int forwardId;
    private int rightId;

    public void ChangeRuntimeController(RuntimeAnimatorController runtimeAnimatorController) =>
        animator.runtimeAnimatorController = runtimeAnimatorController;

    public void SetAnimator(Animator animatorController) => animator = animatorController;

    /// <summary>
    /// OnDestroy unsubscribes through the first EnemyAnimationEvent on this object or its children,
    /// so the event passed in here should be that one.
    /// </summary>
    public void SetEnemyAnimationEvent(EnemyAnimationEvent enemyAnimationEvent) =>
        enemyAnimationEvent.OnIdleDanceEnded += OnDanceEnded;

    /// <summary>
    /// With no animator, the ids stay unset and only an error is logged.
    /// </summary>
    public void Play()
    {
        mainRigidbody = GetComponent<Rigidbody>();

        if (animator != null)
        {
            forwardId = Animator.StringToHash(FORWARD_VALUE);
            rightId = Animator.StringToHash(RIGHT_VALUE);
        }
        else
            Debug.LogError("Animator null: " + gameObject.name);
    }

    private void OnDestroy() =>
        GetComponentInChildren<EnemyAnimationEvent>().OnIdleDanceEnded -= OnDanceEnded;

    private void FixedUpdate() => PlayAnimation();

    private void PlayAnimation()
    {
        if (animator != null)
        {
            // The dot product keeps the part of the velocity along each axis; for example, a
            // velocity of (0,0,3) with forward (0,0,1) and right (1,0,0) gives forward 3 and right
            // 0.
            forwardValue = Vector3.Dot(transform.forward, mainRigidbody.velocity);
            rightValue = Vector3.Dot(transform.right, mainRigidbody.velocity);

            ChangeRightAnimationSpeed(rightValue);
            ChangeForwardAnimationSpeed(forwardValue);
        }
        else Debug.LogError("Animator null: " + gameObject.name);
    }

    private void ChangeForwardAnimationSpeed(float value)
    {
        // The most the value can change per fixed step is speedCoefficient * timeForDanceAnimation
        // * fixedDeltaTime; with 2, 0.5 and 0.02 that is 0.02, so going from 0 to 3 takes 150
        // steps.
        float animationValue = Mathf.MoveTowards(lastForwardAnimationValue, value,
            speedCoefficient * timeForDanceAnimation * Time.fixedDeltaTime);

        // Comparing the default string forms skips the animator call when the change is too small
        // to show in them.
        if (!animationValue.ToString().Equals(lastForwardAnimationValue.ToString()))
            animator.SetFloat(forwardId, animationValue);

        lastForwardAnimationValue = animationValue;
    }

    private void ChangeRightAnimationSpeed(float value)
    {
        float animationValue = Mathf.MoveTowards(lastRightAnimationValue, value,
            speedCoefficient * timeForDanceAnimation * Time.fixedDeltaTime);

        if (!animationValue.ToString().Equals(lastRightAnimationValue.ToString()))
            animator.SetFloat(rightId, animationValue);

        lastRightAnimationValue = animationValue;
    }

    /// <summary>
    /// Turning the component off stops FixedUpdate, so both floats hold their last values until
    /// EnableAnimation.
    /// </summary>
    public void DisableAnimation()
    {
        if (enabled)
            enabled = false;
    }

    public void EnableAnimation()
    {
        if (!enabled)
            enabled = true;
    }

    /// <summary>
    /// If the body moved less than 0.5 units since the last call, one dance starts with a random
    /// DanceChance in [0,1]. isDance blocks a second dance until OnDanceEnded clears it.
    /// </summary>
    private void CheckOnDance()
    {
        if (!isDance && Vector3.Distance(transform.transform.position, lastPosition) < 0.5f)
        {
            isDance = true;
            animator.SetFloat(DANCE_CHANCE, UnityEngine.Random.value);
            animator.SetTrigger(DANCE_TRIGGER);
        }

        lastPosition = transform.transform.position;
    }

    public void OnDanceEnded()
    {
        animator.SetTrigger(MOVE_TRIGGER);
        // Clears a Dance trigger that has not been consumed yet, so a stale trigger cannot restart
        // the dance.
        animator.ResetTrigger(DANCE_TRIGGER);
        isDance = false;
    }
}
