using System;
using UnityEngine;

namespace Assets.Code.Core
{
    /// <summary>
    /// The screens CoreApplication.NativeUi can open.
    /// </summary>
    public enum AllScreens
    {
        BuyHumanPopup,
        SpectialOfferPanel
    }

    /// <summary>
    /// Application-level services: loading-step log and native UI (review request, screens).
    /// </summary>
    public static class CoreApplication
    {
        public static class SceneSwitcher
        {
            public static void LoadingStepLog(string step, string details)
            {
                Debug.Log($"Loading step: {step} {details}");
            }
        }

        public static class NativeUi
        {
            /// <summary>
            /// Asks the store for a review; the request is answered at once.
            /// </summary>
            public static void RequestReview(Action onFinished)
            {
                Debug.Log("Review requested");
                onFinished?.Invoke();
            }

            /// <summary>
            /// The scene's popup for screen (hidden popups too). The offer is shown through the popup
            /// manager and runs onClosed once it hides, however it closes; the buy popup is set up and
            /// shown by the caller.
            /// </summary>
            public static MonoBehaviour OpenScreen(bool isHuman, AllScreens screen, Action onClosed = null)
            {
                Debug.Log("Open screen " + screen);
                if (screen == AllScreens.SpectialOfferPanel)
                {
                    Common.PopupManager.Instance.ShowOfferPopup(null);
                    var offer = UnityEngine.Object.FindObjectOfType<OfferPopup>();
                    offer.GetComponent<PopupHandler>().SetOnHideCallback(onClosed);
                    return offer;
                }
                return UnityEngine.Object.FindObjectOfType<BuyHumanPopup>(true);
            }
        }
    }
}
