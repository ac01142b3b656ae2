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
    [Header("Count-up")]
    public float scale = 1.2f;
    public float duration = 1f;
    public float maxGainSkip = 1f;
    public float speed = 1f;

    /// <summary>
    /// Coins in flight now, shared by every coin of this info.
    /// </summary>
    [NonSerialized] public int ActiveCoinsCount;
    public int MinCoinsCount;
    [NonSerialized] public AudioControll AudioControll = new AudioControll();

    /// <summary>
    /// Where a coin fly starts (a UI position), the sound of a landing coin, and the running tween.
    /// </summary>
    [NonSerialized] public Vector3 position;
    [NonSerialized] public GameSoundType sound;
    [NonSerialized] public Tween coinAnimationTween;

    public CoinAnimationInfo()
    {
    }

    public CoinAnimationInfo(Vector3 position, GameSoundType sound)
    {
        this.position = position;
        this.sound = sound;
    }
}
