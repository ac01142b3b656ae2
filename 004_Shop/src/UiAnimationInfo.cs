using System;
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
}
