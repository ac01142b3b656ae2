using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Serializable so a component can embed these timing settings inline.
/// </summary>
[Serializable]
public class UiAnimationInfo
{
    public float delay;
    public AnimationCurve curve;
    public float duration;
    public Ease ease = Ease.Linear;
    /// <summary>
    /// With customTime the tween is speed based and newAnimationTime is its speed.
    /// </summary>
    public bool customTime;
    public float newAnimationTime;

    public float Delay => delay;
    public float AnimationTime => duration;
    public Ease Ease => ease;
    public bool CustomTime => customTime;
    public float NewAnimationTime => newAnimationTime;
}
