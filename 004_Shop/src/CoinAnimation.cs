/*
 * Flies one coin sprite, standing for a count of coins, along a random curve to a target, then
 * shrinks and destroys it. Initialize adds the count to the CoinAnimationInfo shared by the coins
 * and enables movement. StartAnimation builds the curve and its duration, and Update walks the
 * curve each frame and runs the end callback when it finishes. On destroy the count is taken back,
 * and the collect sound plays once the active total falls to MinCoinsCount or below.
 */
using ValmeVex.ExtensionMethods;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoinAnimation : MonoBehaviour
{
    [SerializeField]
    private Vector2 maxOffset;
    [SerializeField]
    private Vector2 minOffset;

    [SerializeField]
    private AnimationInfo scaleAnimationInfo;

    private int coinsCount;
    private CoinAnimationInfo info;

    private Action endMoveCallback;
    private bool isMoveAvailable;
    private float bezierTime;
    private float currentTime;
    private List<Vector3> points;

    private void OnDestroy()
    {
        // A coin destroyed before Initialize has no shared info and nothing to undo.
        if (info == null)
        {
            return;
        }

        info.ActiveCoinsCount -= coinsCount;
        if (info.ActiveCoinsCount <= info.MinCoinsCount)
        {
            if(info.AudioControll != null)
            {
                info.AudioControll.PlaySound(Keys.COIN_COLLECT_BRIEF_KEY, transform, false, true);
            }
        }
    }

    public void Initialize(Vector3 position, Transform parent, CoinAnimationInfo coinAnimationInfo, int coinCount)
    {
        isMoveAvailable = true;

        transform.SetParentWithOriginalScale(parent);
        transform.position = position;

        coinsCount = coinCount;
        info = coinAnimationInfo;

        info.ActiveCoinsCount += coinCount;
    }

    public void StartAnimation(Vector3 endPosition, Action<int> onStartFly, Action onEndFly)
    {
        // Run by Update once progress reaches 1; clearing isMoveAvailable stops any further calls,
        // and the object is destroyed when the shrink time has passed.
        endMoveCallback += () =>
        {
            onEndFly?.Invoke();

            isMoveAvailable = false;

            var endScale = 0.001f;
            transform.
                DOScale(endScale, scaleAnimationInfo.AnimationTime).
                SetLink(gameObject).
                SetEase(scaleAnimationInfo.Ease);
            Destroy(gameObject, scaleAnimationInfo.AnimationTime);
        };

        var direction = endPosition - transform.position;
        var offsetWeight = 1.0f;
        // Four control points: the start, two points offset along the coin's local axes by random
        // amounts (x from minOffset.x to maxOffset.x, y within plus or minus maxOffset.y), and the
        // end.
        var controlPoints = new List<Vector3>()
        {
            transform.position,
            transform.position + transform.TransformVector(new Vector3(
            Helper.RandomValue(minOffset.x, maxOffset.x) * offsetWeight,
            Helper.RandomValue(-maxOffset.y, maxOffset.y) * offsetWeight)) * 0.25f,
            transform.position + transform.TransformVector(new Vector3(
            Helper.RandomValue(minOffset.x, maxOffset.x) * offsetWeight,
            Helper.RandomValue(-maxOffset.y, maxOffset.y) * offsetWeight) * 0.75f),
            endPosition
        };

        // Duration grows with distance: a target 20 units away takes 1 second.
        bezierTime = Mathf.Sqrt(direction.sqrMagnitude) * 0.05f;
        points = Helper.GetPoints(controlPoints, 1.0f);
        onStartFly?.Invoke(coinsCount);
    }

    private void Update()
    {
        if (isMoveAvailable == false)
        {
            return;
        }
        currentTime += Time.deltaTime;

        var progress = currentTime / bezierTime;
        if (progress < 1.0f)
        {
            transform.position = Helper.Lerp(points, progress);
        }
        else
        {
            endMoveCallback?.Invoke();
        }
    }
}
