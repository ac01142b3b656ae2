/*
 * Contract for animation drivers: receive an Animator, start, and toggle updates.
 */
using UnityEngine;

public interface IAnimation
{
    public void SetAnimator(Animator newAnimator);

    public void Play();

    public void DisableAnimation();

    public void EnableAnimation();
}
