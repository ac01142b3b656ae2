using UnityEngine;

/// <summary>
/// A stage's trampoline: knows whether the ball rests on it.
/// </summary>
public class TrampolineChecker : MonoBehaviour
{
    private bool isBallOnTrampoline;

    public bool IsBallOnTrampoline() => isBallOnTrampoline;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponentInParent<Ball>() != null)
            isBallOnTrampoline = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponentInParent<Ball>() != null)
            isBallOnTrampoline = false;
    }
}
