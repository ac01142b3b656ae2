/*
 * Lazily makes one scene object, named CoroutinePerformer, to host every loop started through the
 * static PerformRepeating, so callers need no MonoBehaviour of their own.
 */
using UnityEngine;

/// <summary>
/// Runs a step every frame while a condition holds, then a final action.
/// </summary>
public class CoroutinePerformer : MonoBehaviour
{
    private static CoroutinePerformer instance;

    private static CoroutinePerformer Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("CoroutinePerformer").AddComponent<CoroutinePerformer>();
            return instance;
        }
    }

    public static Coroutine PerformRepeating(System.Func<bool> whileCondition, System.Action step, System.Action onDone)
    {
        return Instance.StartCoroutine(Repeat(whileCondition, step, onDone));
    }

    private static System.Collections.IEnumerator Repeat(System.Func<bool> whileCondition, System.Action step, System.Action onDone)
    {
        // The condition is checked before each step, so a condition already false runs no step and
        // calls onDone at once, inside StartCoroutine.
        while (whileCondition())
        {
            step?.Invoke();
            yield return null;
        }
        onDone?.Invoke();
    }
}
