using System;
using UnityEngine;

/// <summary>
/// A target of the aim challenge: every touch of the ball raises OnTargetCollision.
/// </summary>
public class TargetCircle : MonoBehaviour
{
    public event Action OnTargetCollision;

    private void OnCollisionEnter(Collision other) => TryHit(other.collider);

    private void OnTriggerEnter(Collider other) => TryHit(other);

    private void TryHit(Collider other)
    {
        if (other != null && other.GetComponentInParent<Ball>() != null)
            OnTargetCollision?.Invoke();
    }
}
