using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Hides the generated stages that lie wholly behind the main camera, beyond distance.
    /// </summary>
    public class LocationDeactivator : MonoBehaviour
    {
        [SerializeField] private float distance = 50f;

        private void LateUpdate()
        {
            var mainCamera = Camera.main;
            if (mainCamera == null)
                return;

            var cameraZ = mainCamera.transform.position.z;
            foreach (var stage in GetComponentsInChildren<Stage>())
            {
                if (stage.transform.position.z + stage.length < cameraZ - distance)
                    stage.gameObject.SetActive(false);
            }
        }
    }
}
