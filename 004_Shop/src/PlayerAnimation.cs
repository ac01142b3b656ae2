/*
 * Moves and animates the kicker around the ball. ChangeBallPosition derives the standing point,
 * the run target and the curve end from the ball position, so it must run before any movement. A
 * kick runs the kicker to the target and then sets a flag. That flag makes Update follow a curve
 * for moveTime seconds, crossfading the timed animations, and then snap to the end and call the
 * hit action. StandBesideBall places the kicker at the start point in the idle pose.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    private const string HIT = "Hit";
    private const string IDLE = "IdleHit";
    private const string RUN_BACK = "RunBack";
    /// <summary>
    /// The map lies this far off the level along x.
    /// </summary>
    public const float X_POS = 3000f;
    /// <summary>
    /// All offsets are measured from the ball. xOffset and zOffset fix the curve's end and start
    /// depth; endXOffset and endZOffset fix the run target. Every point is set at height yPosition.
    /// </summary>
    [SerializeField] private float yPosition;
    [SerializeField] private float zOffset;
    [SerializeField] private float xOffset;
    [SerializeField] private float endZOffset;
    [SerializeField] private float endXOffset;
    [SerializeField] private float moveTime;
    [SerializeField] private AnimationCurve playerMoveAnimationCurve;
    [SerializeField] private float curveScale;
    [SerializeField] private AnimationInfo moveOnStartPlaceAnimationInfo;

    private Vector3 ballPos;
    private float currentTime;
    private float k;
    private float b;
    private Vector3 distance;
    private Vector3 beginPosition;
    private bool isNeedMoveOnCurve = false;
    private Action hitCallback;
    private Action humanRunEndedCallback;

    private bool isAimingStarted;
    private Animator animator;
    private bool isRunAfterShot;

    public void SetRunAfterHit(System.Action callback) => humanRunEndedCallback = callback;

    public void SetAnimator(Animator newAnimator) => animator = newAnimator;

    public void SetPlayerAnimationEvents(PlayerAnimationEvent playerAnimationEvent)
    {
        playerAnimationEvent.OnHitRunEnded += PlayerAnimationEvent_OnHitRunEnded;
    }

    /// <summary>
    /// Raised when the animation event marks the end of the run after the hit.
    /// </summary>
    private void PlayerAnimationEvent_OnHitRunEnded() => humanRunEndedCallback?.Invoke();

    private void OnDestroy()
    {
        var playerAnimationEvent = GetComponentInChildren<PlayerAnimationEvent>();

        if (playerAnimationEvent != null)
            playerAnimationEvent.OnHitRunEnded -= PlayerAnimationEvent_OnHitRunEnded;
    }

    public void ChangeBallPosition(Vector3 ballPosition)
    {
        // For example, a ball at (2,0,5) with endXOffset 0.5, endZOffset -1 and yPosition 0 gives
        // a run target of (2.5,0,4).
        ballPos = new Vector3(ballPosition.x + endXOffset, yPosition, ballPosition.z + endZOffset);
        var zPosition = ballPosition.z + zOffset;
        var endPosition = new Vector3(ballPosition.x + xOffset, yPosition, zPosition);
        // The start keeps the kicker's current x but takes the ball's z plus zOffset.
        beginPosition = new Vector3(transform.position.x, yPosition, zPosition);
        // Because distance is start minus end, beginPosition - distance is the end point; Update
        // and MoveOnCurve rely on this.
        distance = beginPosition - endPosition;
        // Both points share zPosition, so the slope is 0 whenever their x differ, and b is then
        // that z.
        k = (beginPosition.z - endPosition.z) / (beginPosition.x - endPosition.x);
        b = endPosition.z - k * endPosition.x;
    }

    private void Update()
    {
        if (isNeedMoveOnCurve == false)
            return;

        currentTime += Time.deltaTime;

        // The last frame can pass moveTime, so the kicker is snapped to the exact end. Clearing
        // the flag makes the hit action run only once.
        if (currentTime >= moveTime)
        {
            transform.position = beginPosition - distance;
            isNeedMoveOnCurve = false;
            hitCallback?.Invoke();
        }
        else
            MoveOnCurve();
    }

    /// <summary>
    /// The kicker waits beside the current ball, ready to run up.
    /// </summary>
    public void PlayAnimationForBeginning()
    {
        var ball = LevelManager.Instance != null ? LevelManager.Instance.Ball : null;
        if (ball != null)
            StandBesideBall(ball.transform.position);
    }

    /// <summary>
    /// The kick: the kicker runs up to the ball and plays the hit.
    /// </summary>
    public void PlayBeginningAnimation()
    {
        // RunOnStartPlace calls CrossFade on the animator, so the kick is skipped without one.
        if (animator == null)
            return;
        StartMoveAnimation(() => animator.CrossFade(HIT, 0.1f));
    }

    /// <summary>
    /// A new ball (after a skin change) lies at the spot: the kicker turns to it again.
    /// </summary>
    public void ChangeBallOnPlayerHand()
    {
        PlayAnimationForBeginning();
    }

    /// <summary>
    /// On the map the kicker stands at the ball spot of the current level's stage.
    /// </summary>
    public void Setup(MapStage mapStage, int stageIndex, int startLevelNumber)
    {
        StandBesideBall(mapStage.BallPosition);
    }

    private void StandBesideBall(Vector3 ballPosition)
    {
        ChangeBallPosition(ballPosition);
        transform.position = beginPosition;
        if (animator != null)
            animator.CrossFade(IDLE, 0f);
    }

    public void StartMoveAnimation(Action hitAction)
    {
        // The curve starts only after the run's callback sets isNeedMoveOnCurve, so Update stays
        // idle until then.
        hitCallback = hitAction;
        currentTime = 0;
        isAimingStarted = false;
        RunOnStartPlace(() => { isNeedMoveOnCurve = true; });
    }

    public void AimingUpdate()
    {
        if (isAimingStarted == false)
            return;

        var direction = ballPos - transform.position;
        // The angle is 180 minus the signed angle from forward to the ball. It is added straight
        // to the quaternion's y component, scaled by 10 * deltaTime. This does nothing while
        // isAimingStarted is false, and StartMoveAnimation sets it false.
        var angle = 180 - Vector3.SignedAngle(transform.forward, direction, Vector3.up);
        var rotation = transform.rotation;
        rotation.y += angle * Time.deltaTime * 10;
        transform.rotation = rotation;
    }

    private void MoveOnCurve()
    {
        if (currentTime < moveTime)
        {
            foreach (var animationInfo in moveOnStartPlaceAnimationInfo.AnimationDatas)
            {
                var time = moveOnStartPlaceAnimationInfo.GetTime(animationInfo);
                // Fires each entry once, on the first frame that reaches its time. For example,
                // for a time of 0.5 with frames at 0.48 and 0.52, only the 0.52 frame crossfades.
                if (currentTime >= time && currentTime - Time.deltaTime < time)
                    animator.CrossFade(animationInfo.Name, 0f);
            }

            var pos = Vector3.Lerp(beginPosition, beginPosition - distance, currentTime / moveTime);
            var value = playerMoveAnimationCurve.Evaluate(currentTime / moveTime);
            // The curve adds a bend along world +z. For example, a curve value of 0.2 with
            // curveScale 2 shifts the kicker by 0.4 units.
            pos += Vector3.forward * value * curveScale;
            transform.position = pos;
        }
    }

    private void RunOnStartPlace(System.Action callback)
    {
        var moveTimeLocal = 1f;
        // This local shadows the field and holds where the kicker stands when the run starts.
        var beginPosition = transform.position;
        // ballPos already includes endXOffset and endZOffset, so the target is the ball plus those
        // offsets.
        var endPosition = new Vector3(ballPos.x, beginPosition.y, ballPos.z);
        var newAnimationTime = .2f;

        animator.CrossFade("Run", newAnimationTime);
        var time = newAnimationTime;

        // After the 0.2 s blend, Run restarts and the position is lerped each step while time
        // stays in [0,1]. Time starts at 0.2, so the run begins 20% of the way and covers the rest
        // in about 0.8 s. Then the callback runs.
        DOVirtual.DelayedCall(newAnimationTime, () =>
        {
            animator.CrossFade("Run", 0f);
            CoroutinePerformer.PerformRepeating(() => time >= 0 && time <= 1, () =>
            {
                var pos = Vector3.Lerp(beginPosition, endPosition, time);
                transform.position = pos;
                time += Time.deltaTime / moveTimeLocal;
            }, callback);
        });

        // The turn starts at once, alongside the delay, and rotates only about the Y axis.
        transform.DOLookAt(endPosition, moveTimeLocal, AxisConstraint.Y);
    }
}
