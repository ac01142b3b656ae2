/*
 * PlayDace swaps this object's Animator onto the given controller, sets a random DanceChance,
 * fires Dance, and listens to the child EnemyAnimationEvent. When that event reports the dance has
 * ended, OnDanceEnded fires Idle and clears Dance. OnDestroy unsubscribes.
 */
using UnityEngine;

public class RandomDanceAnimation : MonoBehaviour
{
    private const string DANCE_TRIGGER = "Dance";
    private const string DANCE_CHANCE = "DanceChance";
    private const string IDLE = "Idle";

    [SerializeField] private RuntimeAnimatorController runtimeAnimatorController;
    [SerializeField] private float timeForDanceAnimation;
    private Animator animator;
    private bool isDancePlayed;

    private void OnDestroy()
    {
        var animationEvent = GetComponentInChildren<EnemyAnimationEvent>();

        if (animationEvent != null)
            animationEvent.OnIdleDanceEnded -= OnDanceEnded;
    }

    public void PlayDace()
    {
        animator = GetComponent<Animator>();
        animator.runtimeAnimatorController = runtimeAnimatorController;

        // Random.value lies in [0,1], so DanceChance is left unchanged only when it returns
        // exactly 0.
        if(Random.value >0)
            animator.SetFloat(DANCE_CHANCE, Random.value);

        animator.SetTrigger(DANCE_TRIGGER);

        var animationEvent = GetComponentInChildren<EnemyAnimationEvent>();

        animationEvent.OnIdleDanceEnded += OnDanceEnded;
        isDancePlayed = true;
    }

    public void OnDanceEnded()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger(IDLE);
        animator.ResetTrigger(DANCE_TRIGGER);
    }
}
