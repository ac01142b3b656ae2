/*
 * Writes the sideways share of the keeper's movement to the animator's Speed float. Each
 * FixedUpdate calls Play, which starts a coroutine that does one pass and then ends. Disabling the
 * component stops these passes.
 */
using System.Collections;
using UnityEngine;

public class GoalKeeperAnimation : MonoBehaviour, IAnimation
{
    private const string SPEED_VALUE = "Speed";
    [SerializeField] private bool useSpeed;
    [SerializeField] private float speedCoefficient;
    [SerializeField] private RuntimeAnimatorController goalKeeperController;

    private Vector3 lastPosition;
    private float lastSpeed;
    private float lastAnimationValue;
    private Animator animator;

    public void SetAnimator(Animator newAnimator) => animator = newAnimator;

    public void Play() => StartCoroutine(PlayAnimation());

    private void OnDestroy() => StopAllCoroutines();

    private void FixedUpdate() => Play();

    private IEnumerator PlayAnimation()
    {
        var currentPosition = transform.position;
        var direction = currentPosition - lastPosition;
        var distance = Vector3.Distance(currentPosition, lastPosition);
        // This is the x part of the unit movement direction, in [-1,1]. For example, a move of
        // (0.3,0,0.4) over a distance of 0.5 gives 0.6. It is 0 when the keeper did not move.
        var xDirectionValue = distance > 0 ? (currentPosition.x - lastPosition.x)/distance : 0;

        int animatorSpeedId = Animator.StringToHash(SPEED_VALUE);
        float speed = Mathf.MoveTowards(lastSpeed, xDirectionValue, speedCoefficient*Time.fixedDeltaTime);

        // The raw value is written first. When the eased speed changes, ChangeAnimationSpeed then
        // reads it back and overwrites Speed with a value eased toward it.
        animator.SetFloat(animatorSpeedId, xDirectionValue);

        if (speed.ToString() != lastSpeed.ToString())
            ChangeAnimationSpeed(speed, animator.GetFloat(animatorSpeedId));

        lastSpeed = speed;
        lastPosition = currentPosition;
        yield return null;
    }

    private void ChangeAnimationSpeed(float value, float animationSpeed)
    {
        // Moves at most speedCoefficient * fixedDeltaTime per pass from the last written value
        // toward the raw one.
        float animationValue = Mathf.MoveTowards(lastAnimationValue, animationSpeed,
            Time.fixedDeltaTime*speedCoefficient);

        if (animationValue.ToString() != lastAnimationValue.ToString())
            animator.SetFloat(SPEED_VALUE, animationValue);

        lastAnimationValue = animationValue;
    }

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
}
