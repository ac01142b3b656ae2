using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Pushes every ragdoll body away from this object's position, as a blast ending the
    /// knock-down challenge. The scene's instance is found, or made, on first use.
    /// </summary>
    public class ExplosionForce : MonoBehaviour
    {
        [SerializeField] private float force = 10f;
        [SerializeField] private float upwardsModifier = 1f;

        private static ExplosionForce cachedInstance;

        public static ExplosionForce instance
        {
            get
            {
                if (cachedInstance == null)
                    cachedInstance = FindObjectOfType<ExplosionForce>();
                if (cachedInstance == null)
                    cachedInstance = new GameObject("ExplosionForce").AddComponent<ExplosionForce>();
                return cachedInstance;
            }
        }

        public void DoForce()
        {
            var center = transform.position;
            foreach (var ragdoll in FindObjectsOfType<Ragdoll>())
            {
                foreach (var body in ragdoll.GetComponentsInChildren<Rigidbody>())
                {
                    var direction = (body.position - center).normalized + Vector3.up * upwardsModifier;
                    body.AddForce(direction.normalized * force, ForceMode.Impulse);
                }
            }
        }
    }
}
