using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Integration.RemoteConfig;
using Profile;
using Shop.Impl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Shop
{
    /// <summary>
    /// The key chest and the paced interstitial between levels, from the start on typed commands.
    /// A level is won by an aimed drag; its end screen's next button moves to the next level.
    /// </summary>
    public class ChestAndAdsTests : IDisposable
    {
        private const string Chest = "UI/Popups/GameKeyPopup/";
        private const string PlayLevel = "drag UI/DragArea 540 960|wait 120|click UI/Screens/EndScreen(Clone)/nextLevelButton|wait 1";
        private readonly string dir = Directory.CreateTempSubdirectory("chest").FullName;

        public ChestAndAdsTests()
        {
            // The remote values are read once a process: cleared, each start reads them as a fresh host.
            ClearRemoteConfig();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", null);
            ClearRemoteConfig();
            Directory.Delete(dir, true);
        }

        /// <summary>Starts the host; the remote values given (interstitial pacing) are the remote config file.</summary>
        private void Start(int minLevels = 0, int minGames = 1, string moreValues = "")
        {
            string remote = Path.Combine(dir, "remote.json");
            File.WriteAllText(remote, "{\"MinTimeInterstitialForStart\": 1, \"MinTimeBetweenAds\": 2, \"MinGameBetweenAds\": " + minGames + ", \"MinLevelsForInterstitial\": " + minLevels + moreValues + "}");
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE", remote);
            EngineLoop.Reset();
            Program.Start(dir);
            // The remote values load on a worker thread: frames run until they are in.
            for (int i = 0; i < 500 && !RemoteConfig.IsInitialized; i++)
            {
                System.Threading.Thread.Sleep(10);
                EngineLoop.Run(0.02f);
            }
            Do("wait 2");
        }

        private static void ClearRemoteConfig()
        {
            typeof(RemoteConfig).GetField("monitor", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(RemoteConfig).GetProperty("IsInitialized").SetValue(null, false);
        }


        private static IUserProfileModel Model => StatisticsManager.Instance.UserProfileModel;
        private static float Keys => Model.GetWallet<KeyCurrency>().Amount;
        private static float Coins => Model.GetWallet<SoftCurrency>().Amount;

        [Fact]
        public void AllKeysIn_ChestOpensAfterTheLevel_EachOpenedRewardSpendsAKey_ThenItClosesAndTheNextLevelStarts()
        {
            Start();
            int spent = 0;
            Action onSpent = () => spent++;
            GameKeyPopupScreen.OnAllKeySpend += onSpent;
            // Three keys from the debug screen's add-key.
            Do("click UI/DebugPanel", "wait 1");
            for (int i = 0; i < 3; i++) Do("click UI/Screens/DebugScreen(Clone)/addKeyButton");
            Do("click UI/Screens/DebugScreen(Clone)/closeBtn", "wait 2");
            Assert.Equal((3f, 3), (Keys, PlayerPrefs.GetInt("countKeyWatchVideoForChest")));
            Do(PlayLevel);
            var chest = UnityEngine.Object.FindObjectOfType<GameKeyPopupScreen>();
            Assert.True(chest != null && chest.isActiveAndEnabled);
            int items = Model.InventoryItems.Count;
            float coins = Coins;

            // Each reward shows its coins; a skin shows none.
            var opened = new[] { 0, 4, 8 }.Select(i => int.Parse(chest.transform.Find("reward" + i + "/coinsCountText").GetComponent<Text>().text)).ToArray();
            Do("click " + Chest + "reward0/button", "click " + Chest + "reward4/button");
            Assert.Equal(1, Keys);
            Do("click " + Chest + "reward8/button", "wait 3");

            Assert.Equal(0, Keys);
            Assert.Equal(coins + opened.Sum(), Coins);
            Assert.Equal(items + opened.Count(c => c == 0), Model.InventoryItems.Count);
            // OnAllKeySpend was raised once, the chest closed and its callback went on to the next level.
            GameKeyPopupScreen.OnAllKeySpend -= onSpent;
            Assert.Equal(1, spent);
            Assert.False(chest.isActiveAndEnabled);
            Assert.Equal("Stages_Stage_2(Clone)", LevelManager.Instance.CurrentLevel.Stages[0].name);

            float saved = Coins;
            Start();
            Assert.Equal((0f, saved), (Keys, Coins));
        }

        [Fact]
        public void OfferEnabledRemotely_ShowsOnceAfterALevel_UnpaidGrantsNothing_ThenTheNextLevelsRun()
        {
            Start(moreValues: ", \"SpecialOffersEnabled\": true");
            IAPType? failed = null;
            Action<IAPType, bool> onDone = (type, ok) => failed = ok ? null : type;
            IAPManager.OnIAPPurchaseCompleted += onDone;
            try
            {
                Do(PlayLevel);
                var offer = UnityEngine.Object.FindObjectOfType<OfferPopup>();
                Assert.True(offer != null && offer.isActiveAndEnabled);
                Do("click UI/Popups/OfferPopup/offerButton", "wait 2");
                Assert.Equal(IAPType.NoADSOffer, failed);
                Assert.False(StatisticsManager.Instance.IsNoAds);
                Assert.Equal("Stages_Stage_2(Clone)", LevelManager.Instance.CurrentLevel.Stages[0].name);
                Do(PlayLevel);
                Assert.False(offer.isActiveAndEnabled);
                Assert.Equal("Stages_Stage_3(Clone)", LevelManager.Instance.CurrentLevel.Stages[0].name);
            }
            finally
            {
                IAPManager.OnIAPPurchaseCompleted -= onDone;
            }
        }

        /// <summary>Level 1 is laid out before the remote values are in, so its play is not counted;
        /// each later level runs about 6 s. The first interstitial waits the 1 s start delay, then
        /// 2 s of play between ads; none below MinLevelsForInterstitial, and a show
        /// skipped there at the end of a round does not stop the later ones.</summary>
        [Theory]
        [InlineData(0, new[] { 0, 1, 1, 2, 2 })]
        [InlineData(3, new[] { 0, 0, 0, 1, 1 })]
        public void InterstitialBetweenLevels_IsPacedByTheRemoteValues(int minLevels, int[] shownAfterEachLevel)
        {
            Start(minLevels);
            int shown = 0;
            Action onShown = () => shown++;
            IronSourceEvents.onInterstitialAdClosedEvent += onShown;
            try
            {
                // Level 4 is the bonus level: its first two of three kicks.
                var counts = Enumerable.Range(1, 5).Select(level => { Do((level == 4 ? "drag UI/DragArea 540 960|wait 3|drag UI/DragArea 540 960|wait 3|" : "") + PlayLevel, "wait 2"); return shown; }).ToArray();
                Assert.Equal(shownAfterEachLevel, counts);
            }
            finally
            {
                IronSourceEvents.onInterstitialAdClosedEvent -= onShown;
            }
        }
    }
}
