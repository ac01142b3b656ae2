/*
 * Relays the animation event OnDanceEnded to C# listeners as OnIdleDanceEnded.
 */
using System;
using UnityEngine;

public class EnemyAnimationEvent : MonoBehaviour
{
    public event Action OnIdleDanceEnded;

    public void OnDanceEnded() => OnIdleDanceEnded?.Invoke();
}
