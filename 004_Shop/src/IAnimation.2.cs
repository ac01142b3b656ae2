using UnityEngine;

/// <summary>
/// Contract for animations driven by a Unity Animator passed in via SetAnimator.
/// </summary>
public interface IAnimation
{
    void DisableAnimation();
    void EnableAnimation();
    void Play();
    void SetAnimator(Animator animator);
}
