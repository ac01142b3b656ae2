using UnityEngine;

/// <summary>
/// The drawer that leads to the shop; SetVisibility shows it.
/// </summary>
public class SelectShopDrawer : MonoBehaviour
{
    public void SetVisibility()
    {
        gameObject.SetActive(true);
    }
}
