/*
 * On Awake, sets a random Chance in [0,1] for the animator; when the animation ends, fires
 * Animation and disables itself.
 */
using UnityEngine;

public class NpcAnimation : MonoBehaviour
{
    private const string ANIMATION_CHANCE = "Chance";
    private const string ANIMATION_TRIGGER = "Animation";
    [SerializeField] private Animator animator;

    private void Awake()
    {
        animator.SetFloat(ANIMATION_CHANCE, Random.value);
    }

    public void OnAnimationEnded()
    {
        animator.SetTrigger(ANIMATION_TRIGGER);
        enabled = false;
    }
}
