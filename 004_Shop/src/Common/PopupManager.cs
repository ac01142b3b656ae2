/*
 * Shows popups by type from a serialized list, tracks which are open, and raises static show and
 * hide events around them. Closing any popup but the daily one tries to show the daily popup next,
 * so popups chain. The popup root is hidden while a purchase runs. Once the player's country code
 * arrives, the GDPR consent popup is shown for listed countries until consent is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class PopupManager : MonoBehaviour
    {
        public const string GDPR_ACCEPT = "GDPR_Accept";

        public static PopupManager Instance { get; private set; }
        public static event Action OnPopupShow;
        public static event Action OnPopupHide;

        [SerializeField] private List<BasePopup> allPopupsPrefabs;
        [SerializeField] private Transform popupTransform;

        [SerializeField] private List<string> gdprCountryCodeList;
        private bool inGDPR;

        private List<BasePopup> activePopups;

        private bool isSceneLoad;

        private void Awake()
        {
            // Only the first instance subscribes to the static events; later ones are destroyed
            // before subscribing.
            if (Instance == null)
            {
                activePopups = new List<BasePopup>();

                Instance = this;

                IAPManager.OnIAPPurchaseStarted += IapManagerOnOnIapPurchaseStarted;
                IAPManager.OnIAPPurchaseCompleted += IapManagerOnIapPurchaseCompleted;
                Splashstrap.OnGameSceneLoad += SplashstrapOnGameSceneLoad;
                AnalyticsManager.OnGetCountryCode += AnalyticsManagerOnGetCountryCode;
            }
            else
            {
                Destroy(gameObject);
                return;
            }
        }

        private void IapManagerOnOnIapPurchaseStarted(IAPType type)
        {
            // The whole popup root is hidden during a purchase and shown again when it ends,
            // whether or not it succeeded.
            popupTransform.gameObject.SetActive(false);
        }

        private void IapManagerOnIapPurchaseCompleted(IAPType type, bool success)
        {
            popupTransform.gameObject.SetActive(true);
        }

        public static BasePopup[] GetActivePopup()
        {
            // A copy of the open list, or null when no manager exists.
            return Instance != null ? Instance.activePopups.ToArray() : null;
        }

        private void SplashstrapOnGameSceneLoad()
        {
            isSceneLoad = true;
        }
        
        private void AnalyticsManagerOnGetCountryCode(string countryCode)
        {
            // The GDPR check waits for this event, since the list is matched against the received
            // country code.
            TryShowGDPRPopup();
        }

        /// <summary>
        /// The GDPR popup shows once the player's country is known to be in the GDPR list, until
        /// it is accepted.
        /// </summary>
        private void TryShowGDPRPopup()
        {
            inGDPR = gdprCountryCodeList != null && gdprCountryCodeList.Contains(AnalyticsManager.countryCode);

            if (inGDPR && PlayerPrefs.GetInt(GDPR_ACCEPT, 0) == 0)
            {
                ShowGdpr();
            }
            else
            {
                // No consent popup is needed: the consent is as settled as after one closed.
                GdprPopupManager.GdprPopupControl.onGdprPopupActiveStateChanged?.Invoke(false);
            }
        }

        private void TryShowDailyPopup()
        {
            // Not shown a second time while one is already open.
            if (IsDailyPopupAvailable && !activePopups.Exists(popup => popup.PopupType == PopupType.Daily))
            {
                ShowDailyPopup();
            }
        }

        public bool IsDailyPopupAvailable
        {
            get
            {
                // Needs the daily pref still at 0, MaxLevel at least 16 and stored GDPR consent,
                // so the daily popup never appears before consent.
                return 
                    PlayerPrefs.GetInt(DailyRewardPopup.PREF_KEY, 0) == 0 
                    && StateController.MaxLevel >= 16
                    && PlayerPrefs.GetInt(GDPR_ACCEPT, 0) == 1
                    ;
            }
        }

        /// <summary>
        /// Closing the GDPR popup accepts it.
        /// </summary>
        public void ShowGdpr(string placement = "false")
        {
            GdprPopupManager.GdprPopupControl.onGdprPopupActiveStateChanged?.Invoke(true);
            ShowPopup(PopupType.GDPR, () =>
            {
                PlayerPrefs.SetInt(GDPR_ACCEPT, 1);
                GdprPopupManager.GdprPopupControl.onGdprPopupActiveStateChanged?.Invoke(false);
            });
        }

        private void OnDestroy()
        {
            // Only the registered instance unsubscribes and clears Instance; a destroyed duplicate
            // never subscribed.
            if (Instance != this)
            {
                return;
            }

            IAPManager.OnIAPPurchaseStarted -= IapManagerOnOnIapPurchaseStarted;
            IAPManager.OnIAPPurchaseCompleted -= IapManagerOnIapPurchaseCompleted;
            Splashstrap.OnGameSceneLoad -= SplashstrapOnGameSceneLoad;
            AnalyticsManager.OnGetCountryCode -= AnalyticsManagerOnGetCountryCode;
            Instance = null;
        }

        public void ShowKeyPopup(Action onClaimed)
        {
            ShowPopup(PopupType.GameKey, onClaimed);
        }

        public void ShowBuyHumanPopup(BuyHumanPopupInfo buyHumanPopupInfo, Action onClaimed)
        {
            ShowPopup(PopupType.BuyHuman, onClaimed, buyHumanPopupInfo);
        }

        public void ShowGiftPopup(Action onClaimed, PrizePopupInfo prizePopupInfo)
        {
            ShowPopup(PopupType.Prize, onClaimed, prizePopupInfo);
        }

        public void ShowRateUs(Action onClaimed)
        {
            ShowPopup(PopupType.RateUs, onClaimed);
        }

        public void ShowOfferPopup(Action onClaimed)
        {
            ShowPopup(PopupType.Offer, onClaimed);
        }

        public void ShowDailyPopup(Action onClaimed = null)
        {
            ShowPopup(PopupType.Daily, onClaimed);
        }

        public void ShowNoAdsPopup()
        {
            ShowPopup(PopupType.NoAds, null);
        }

        private void ShowPopup(
            PopupType popupType,
            Action hidedCallback = null,
            object info = null)
        {
            // The list entry itself is shown, not a copy, so one object serves each popup type.
            BasePopup popup =
                allPopupsPrefabs.Find(popupItem => popupItem.PopupType == popupType);

            activePopups.Add(popup);

            OnPopupShow?.Invoke();

            popup.Init(info);

            // Added with +=; the close handler clears Action and Hided, so handlers do not pile up
            // when the same popup is shown again.
            popup.Action += () =>
            {
                popup.Close(() =>
                {
                    popup.Action = null;
                    popup.Hided = null;

                    // Removes every open entry of this type.
                    activePopups.RemoveAll(activePopup => activePopup.PopupType == popupType);

                    // The caller's callback runs before OnPopupHide is raised.
                    hidedCallback?.Invoke();
                    OnPopupHide?.Invoke();

                    // Chains the daily popup after any other popup closes; closing the daily one
                    // does not retrigger it.
                    if (popupType != PopupType.Daily)
                    {
                        TryShowDailyPopup();
                    }
                });
            };

            // Shown last, once the close handling is in place.
            popup.Show(info);
        }


        public void ShowChallengeWelcomePopup()
        {
            ShowPopup(PopupType.ChallengeWelcome);

        }

        public void SHOW_TEST_POPUP(PopupType type)
        {
            ShowPopup(type);
        }

        public void ShowMissions()
        {
            ShowPopup(PopupType.Mission);

        }
    }
}
