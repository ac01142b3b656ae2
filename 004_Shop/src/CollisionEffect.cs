/*
 * Spawns one effect, parented here and placed at effectTransform, on the first collision with a
 * collider tagged "Ball"; later collisions do nothing.
 */
using UnityEngine;

public class CollisionEffect : MonoBehaviour
{
    [SerializeField]
    private EffectHandler effectHandlerPrefab;

    [SerializeField]
    private Transform effectTransform;

    private bool wasCollision;

    private void OnCollisionEnter(Collision other)
    {
        if ( wasCollision || other.collider.tag != "Ball")
            return;

        wasCollision = true;
        var effect = Instantiate(effectHandlerPrefab, transform);
        effect.transform.position = effectTransform.position;
        effect.Init(transform);
    }
}
