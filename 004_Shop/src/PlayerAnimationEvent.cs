/*
 * Relays animation events OnHit and OnRunEnded as C# events OnBallHit and OnHitRunEnded.
 */
using System;
using UnityEngine;

public class PlayerAnimationEvent : MonoBehaviour
{
    public event Action OnBallHit;
    public event Action OnHitRunEnded;

    public void OnHit() => OnBallHit?.Invoke();
    public void OnRunEnded() => OnHitRunEnded?.Invoke();
}
