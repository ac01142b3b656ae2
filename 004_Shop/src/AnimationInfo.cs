using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Serialized settings of one tween: time, delay, ease or curve, and optional named time marks
/// (AnimationDatas) along it. Init binds the transform the tween runs on.
/// </summary>
[Serializable]
public class AnimationInfo
{
    public float AnimationTime;
    public float Delay;
    public Ease Ease = Ease.Linear;
    public AnimationCurve AnimationCurve;
    public List<AnimationData> AnimationDatas = new List<AnimationData>();
    public RectTransform buttonRectTransform;
    // A looping pulse (end scale, time, loops) and a screen slide (height divider, time).
    public float endScale;
    public float duration;
    public int loop = -1;
    public LoopType loopType = LoopType.Yoyo;
    public float bottomBarOffsetDivider = 4f;
    public float animationDuration;

    [NonSerialized] public Transform transform;

    public float Duration => AnimationTime;
    public float Time => AnimationTime;

    /// <summary>
    /// The moment of a mark: its share of AnimationTime after the delay.
    /// </summary>
    public float GetTime(AnimationData animationData) => Delay + animationData.TimePercent * AnimationTime;

    public void Init(Transform target) => transform = target;

    public void KillAnimation()
    {
        if (transform != null)
            transform.DOKill();
    }

    public Hashtable ToParams()
    {
        return new Hashtable { { "time", AnimationTime }, { "delay", Delay }, { "easetype", Ease } };
    }

    [Serializable]
    public class AnimationData
    {
        public string Name;
        [Range(0f, 1f)] public float TimePercent;
    }
}
