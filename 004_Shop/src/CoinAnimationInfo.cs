using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Serializable so the coin fly settings are edited inline within the owning component.
/// </summary>
[Serializable]
public class CoinAnimationInfo
{
    public int animationsCoinsCount;
    public Transform coinTransform;
    public Vector2 minBezieOffset;
    public Vector2 maxBezieOffset;
    public AnimationInfo moveAnimationInfo;
    public AnimationInfo startMoveAnimationInfo;
    public float delayAfterAnimation;
    public float delayForStartFly;
}
