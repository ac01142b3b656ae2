using UnityEngine;

namespace Ui.Screens.Shop
{
    /// <summary>
    /// The shop's "unlock with keys" button; the window shows it while keys drop in play.
    /// </summary>
    public class KeysView : MonoBehaviour
    {
    }
}
