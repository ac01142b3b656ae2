/*
 * Animates this object as a child of a ragdoll body: it moves along its local Y axis by a curve,
 * spins about its forward axis, then re-enables the ragdoll's animated state after a short pause.
 * Start subscribes to the ragdoll's enable event, so the Ragdoll setter must run before Start. If
 * the ragdoll becomes a ragdoll first, the handler stops both coroutines and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class Arrow : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float moveSpeed;
    [SerializeField] private AnimationCurve moveCurve;

    private Ragdoll ragdoll;

    /// <summary>
    /// Hides Component.transform and is filled only in Start, so the coroutines and the handler
    /// rely on Start having run.
    /// </summary>
    private Transform transform;
    public Ragdoll Ragdoll
    {
        set
        {
            ragdoll = value;
        }
    }

    private float positionY;

    private void Start()
    {
        transform = base.transform;
        positionY = transform.localPosition.y;
        StartCoroutine(MoveCoroutine());
        StartCoroutine(RotateCoroutine());

        ragdoll.OnRagdollEnable += RagdollOnRagdollEnable;
    }

    private void RagdollOnRagdollEnable()
    {
        StopAllCoroutines();
        if (gameObject != null)
            Destroy(gameObject);
        transform.SetParent(null);
    }

    private void OnDestroy()
    {
        if (ragdoll != null)
            ragdoll.OnRagdollEnable -= RagdollOnRagdollEnable;
    }

    private IEnumerator RotateCoroutine()
    {
        while (true)
        {
            transform.Rotate(rotationSpeed * Time.deltaTime * Vector3.forward, Space.Self);
            yield return null;
        }
    }

    private IEnumerator MoveCoroutine()
    {
        float time = 0f;

        while (time < 1f)
        {
            time += Time.deltaTime * moveSpeed;
            // The curve scales the starting height; for example, a curve value of 0.5 puts the
            // object at half its original local Y.
            float localY = positionY * moveCurve.Evaluate(time);
            transform.localPosition = new Vector3(0, localY,0);
            yield return null;
        }

        // The last step can push time past 1, so the position is snapped back to the exact
        // starting height.
        transform.localPosition = new Vector3(0, positionY, 0);
        yield return new WaitForSeconds(1f);

        if (gameObject != null)
            ragdoll.DisableRagdoll();

        yield return null;
    }
}
