using System;
using UnityEngine;

/// <summary>
/// A human that stands animated until the ball hits it (itself or a PhysicsPart limb), then goes
/// limp: the animator stops, the limbs are handed to physics and OnRagdollEnable is raised once.
/// </summary>
public class Ragdoll : MonoBehaviour
{
    public static event Action OnRagdollEnablePublic;
    public event Action OnRagdollEnable;

    private Rigidbody[] rigidbodies;
    private PhysicsPart[] physicsParts;
    private Animator animator;
    private bool isRagdollEnabled;

    public bool IsRagdollEnabled => isRagdollEnabled;

    private void Awake()
    {
        rigidbodies = GetComponentsInChildren<Rigidbody>(true);
        physicsParts = GetComponentsInChildren<PhysicsPart>(true);
        animator = GetComponentInChildren<Animator>(true);

        foreach (var part in physicsParts)
        {
            part.OnCollision += PhysicsPart_OnCollision;
            part.OnTrigger += PhysicsPart_OnTrigger;
        }
    }

    private void OnDestroy()
    {
        foreach (var part in physicsParts)
        {
            if (part == null)
                continue;
            part.OnCollision -= PhysicsPart_OnCollision;
            part.OnTrigger -= PhysicsPart_OnTrigger;
        }
    }

    /// <summary>
    /// Back to the standing pose: the animator drives the body and the limbs are kinematic.
    /// </summary>
    public void DisableRagdoll()
    {
        isRagdollEnabled = false;
        SetKinematic(true);

        var boxCollider = GetComponentInChildren<BoxCollider>(true);
        if (boxCollider != null)
            boxCollider.enabled = true;
        if (animator != null)
            animator.enabled = true;
    }

    public void EnableRagdoll()
    {
        if (isRagdollEnabled)
            return;

        isRagdollEnabled = true;
        if (animator != null)
            animator.enabled = false;
        SetKinematic(false);

        OnRagdollEnable?.Invoke();
        OnRagdollEnablePublic?.Invoke();
    }

    private void SetKinematic(bool isKinematic)
    {
        foreach (var body in rigidbodies)
        {
            body.isKinematic = isKinematic;
            body.useGravity = !isKinematic;
        }
    }

    private void OnCollisionEnter(Collision other) => TryEnable(other.collider);

    private void OnTriggerEnter(Collider other) => TryEnable(other);

    private void PhysicsPart_OnCollision(Collision other) => TryEnable(other.collider);

    private void PhysicsPart_OnTrigger(Collider other) => TryEnable(other);

    private void TryEnable(Collider other)
    {
        if (other != null && other.GetComponentInParent<Ball>() != null)
            EnableRagdoll();
    }
}
