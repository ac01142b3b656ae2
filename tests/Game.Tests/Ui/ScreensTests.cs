/*
 * Drives the started game by clicking hierarchy paths and running engine time, then checks which
 * screens and popups are active. Menus, the debug screen and a challenge's end screen are covered,
 * and so are the popup queue, the opening and closing animations of popups, and the GDPR popup in
 * a GDPR country. Each class starts a fresh game through UiGame. Active<T> finds the first enabled
 * component of a type, so a null result means no such screen is showing.
 */
using System.Linq;
using Common;
using UnityEngine;
using Xunit;
using ShopWindow = global::Ui.Screens.Shop.ShopWindow;
using static Game.Tests.Commands;

namespace Game.Tests.Ui
{
    public class ScreensTests : UiGame
    {
        [Fact]
        public void MenuOpensTheShopAndComesBack()
        {
            Assert.NotNull(Active<MenuScreen>());
            Do("click " + Menu + "shopButton");
            var shop = Active<ShopWindow>();
            Assert.NotNull(shop);
            // The shop replaces the menu rather than lying over it.
            Assert.Null(Active<MenuScreen>());

            // The back handler is called directly, and half a second of engine time lets the
            // switch back to the menu finish.
            shop.OnBackButtonClicked();
            EngineLoop.Run(0.5f);
            Assert.NotNull(Active<MenuScreen>());
            Assert.Null(Active<ShopWindow>());

            // Shown again, the menu's missions alert still follows each purchase's outcome.
            GameObject alert = Active<MenuScreen>().transform.Find("alertForMissionObject").gameObject;
            Do("click " + Menu + "adsButton", "wait 0.5", "click UI/Popups/NoAdsPopup/buyButton", "wait 0.5");
            Assert.False(alert.activeSelf);
            // Flipping the manager's flag between two purchases shows that the alert is read again
            // after each purchase, not only when the menu reappears.
            MissionManager.Instance.IsAlertForMissionCompletedAvailable = true;
            Do("click UI/Popups/NoAdsPopup/buyButton", "wait 0.5");
            Assert.True(alert.activeSelf);
        }

        [Fact]
        public void TheDebugPanelPausesIntoTheDebugScreenWhichShowsTheChosenPopupAndCloseResumes()
        {
            const string debug = "UI/Screens/DebugScreen(Clone)/";
            // The type command picks NoAds in the dropdown before the show button is clicked.
            Do("click UI/DebugPanel", "type " + debug + "testPopupDropDown NoAds", "click " + debug + "showTestPopupButton", "wait 1");
            Assert.NotNull(Active<DebugScreen>());
            // A time scale of 0 means the game is paused while the debug screen is open. The close
            // button puts it back to 1.
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(Active<NoAdsPopup>());

            Do("click " + debug + "closeBtn");
            Assert.Null(Active<DebugScreen>());
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(Active<MenuScreen>());
        }

        [Fact]
        public void ClosingAChallengeShowsItsEndScreenAndItsNextLevelButtonPlaysOn()
        {
            // One shot, then a restart from the dead screen, brings up the game screen with its
            // stage bar. Unlike WinFromTheGameScreen, this restart click is unconditional.
            Do("wait 3", "drag UI/DragArea 0 300", "wait 3", "click UI/Screens/DeadScreen(Clone)/restartButton", "wait 2");
            var circles = GameObject.Find("UI/StageBar/UsualLevelBar(Clone)/stagesTransform").transform;
            // The number of stage circles is recorded so that the next level can be checked to
            // show the same bar.
            int stages = circles.childCount;
            // The scene manager is taken before the try, so the finally block can reload the game
            // scene even when an assertion fails.
            var scenes = Assets.Code.Core.SceneManager.Instance;
            try
            {
                Do("click UI/Screens/GameScreen(Clone)/backChallegeButton", "wait 1");
                Assert.NotNull(Active<ChallengeEndScreen>());
                Assert.Null(Active<GameScreen>());
                // A challenge left early shows a reward of 0 coins and the CLAIM label.
                Assert.Equal("0", Text("UI/Screens/ChallengeEndScreen(Clone)/coinsRewardText"));
                Assert.Equal("CLAIM", Text("UI/Screens/ChallengeEndScreen(Clone)/claimButton/label"));

                Do("click UI/Screens/ChallengeEndScreen(Clone)/nextLevelButton", "wait 3");
                Assert.NotNull(Active<GameScreen>());
                Assert.Null(Active<ChallengeEndScreen>());
                Assert.Equal(stages, circles.childCount);
            }
            // Closing the challenge went to the map scene; the next start plays the game scene.
            finally { scenes.LoadScene("Game"); }
        }

        [Fact]
        public void PopupsQueueOverTheScreenAndTheLastToCloseRestoresIt()
        {
            // The two popups are opened in order. GetActivePopup lists them in the same order,
            // NoAds before GDPR.
            Do("click " + Menu + "adsButton", "wait 0.5", "click " + Menu + "gdprButton", "wait 0.5");
            Assert.Equal(new[] { PopupType.NoAds, PopupType.GDPR }, PopupManager.GetActivePopup().Select(p => p.PopupType));
            // The popup screen stays active for as long as any popup is open.
            Assert.True(GameObject.Find("PopupScreen(Clone)").activeSelf);

            Do("click UI/Popups/NoAdsPopup/closeButton", "wait 0.5");
            Assert.Equal(PopupType.GDPR, Assert.Single(PopupManager.GetActivePopup()).PopupType);
            Assert.True(GameObject.Find("PopupScreen(Clone)").activeSelf);

            Do("click UI/Popups/GDPRPopup/closeButton", "wait 0.5");
            Assert.Empty(PopupManager.GetActivePopup());
            Assert.Null(Active<BasePopup>());
            Assert.NotNull(Active<MenuScreen>());
            // GameObject.Find skips inactive objects, so null here means the popup screen is no
            // longer active once the last popup has closed.
            Assert.Null(GameObject.Find("PopupScreen(Clone)"));
        }

        [Fact]
        public void APopupClosesOnlyOnceItsOpeningAnimationEndedAndCallsBackAfterItsClosingOne()
        {
            // There is no wait after opening, so the opening scale animation is still running, as
            // the scale between 0.01 and 0.99 shows.
            Do("click " + Menu + "gdprButton");
            var popup = GameObject.Find("UI/Popups/GDPRPopup").transform;
            Assert.InRange(popup.localScale.x, 0.01f, 0.99f);
            // A close click during the opening animation is ignored: 0.3 s later the popup is at
            // full scale and still active.
            Do("click UI/Popups/GDPRPopup/closeButton");
            EngineLoop.Run(0.3f);
            Assert.Equal(1f, popup.localScale.x, 3);
            Assert.True(popup.gameObject.activeSelf);

            // Once the opening has ended, a close click starts the closing animation. Acceptance
            // is stored only after that animation, when the popup has shrunk to 0 and been
            // deactivated.
            Do("click UI/Popups/GDPRPopup/closeButton");
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt(PopupManager.GDPR_ACCEPT, 0));
            EngineLoop.Run(0.3f);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(0f, popup.localScale.x, 3);
            Assert.Equal(1, PlayerPrefs.GetInt(PopupManager.GDPR_ACCEPT, 0));
        }
    }

    /// <summary>
    /// Setting Country to DE makes the local lookup answer a GDPR country.
    /// </summary>
    public class GdprTests : UiGame
    {
        protected override string Country => "DE";

        [Fact]
        public void InAGdprCountryThePopupAsksOnceAndClosingItAcceptsForGood()
        {
            Assert.True(Until(() => PopupManager.GetActivePopup().Any(p => p.PopupType == PopupType.GDPR)));
            Do("wait 0.5", "click UI/Popups/GDPRPopup/closeButton", "wait 0.5");
            // Closing the GDPR popup counts as accepting it.
            Assert.Equal(1, PlayerPrefs.GetInt(PopupManager.GDPR_ACCEPT, 0));
            Assert.Empty(PopupManager.GetActivePopup());

            // Waiting for OnGetCountryCode after the restart ensures the lookup has answered. The
            // missing popup then shows the stored acceptance at work, not a lookup still pending.
            bool lookedUp = false;
            System.Action<string> seen = code => lookedUp = true;
            AnalyticsManager.OnGetCountryCode += seen;
            try
            {
                Restart();
                Assert.True(Until(() => lookedUp));
            }
            finally { AnalyticsManager.OnGetCountryCode -= seen; }
            Do("wait 0.5");
            Assert.Empty(PopupManager.GetActivePopup());
            Assert.Equal(1, PlayerPrefs.GetInt(PopupManager.GDPR_ACCEPT, 0));
        }
    }
}
