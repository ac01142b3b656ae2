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
            /// Shows the scene's object for screen and returns it, null when there is none.
            /// onClosed runs when the screen is not there to show.
            /// </summary>
            public static MonoBehaviour OpenScreen(bool isHuman, AllScreens screen, Action onClosed = null)
            {
                MonoBehaviour screenObject = null;
                if (screen == AllScreens.BuyHumanPopup)
                    screenObject = UnityEngine.Object.FindObjectOfType<BuyHumanPopup>();
                else if (screen == AllScreens.SpectialOfferPanel)
                    screenObject = UnityEngine.Object.FindObjectOfType<OfferPopup>();

                Debug.Log("Open screen " + screen);
                if (screenObject == null)
                {
                    onClosed?.Invoke();
                    return null;
                }

                screenObject.gameObject.SetActive(true);
                return screenObject;
            }
        }
    }
}
