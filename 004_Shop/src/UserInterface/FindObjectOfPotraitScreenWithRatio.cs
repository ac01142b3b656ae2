using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Shows its object only on portrait screens at least as tall as minRatio (height / width).
    /// </summary>
    public class FindObjectOfPotraitScreenWithRatio : MonoBehaviour
    {
        [SerializeField] private GameObject target;
        [SerializeField] private float minRatio = 2f;

        public void FindObject()
        {
            if (target == null)
                return;

            var ratio = (float)Screen.height / Screen.width;
            target.SetActive(Screen.height > Screen.width && ratio >= minRatio);
        }
    }
}
