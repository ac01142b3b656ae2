/*
 * Drives the shop and economy through the running game. Each test starts a fresh host on its own
 * temporary save folder and acts through typed commands (clicks, drags and waits) or through the
 * shop service directly. It then checks wallets, inventory and worn skins on the live profile
 * model. Restart resets the engine loop and starts the host again on the same folder, so checks
 * made after it test what the game kept there. The static helpers look up the profile, shop and
 * windows on every call, so they still work after a restart. Dispose resets the loop and then
 * deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using Profile;
using Shop;
using Shop.Impl;
using Ui.Screens.Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.Shop
{
    /// <summary>
    /// The shop and economy jobs from the start (Program.Start, typed commands), checked on the
    /// game's own profile, PlayerPrefs and objects. Each test has its own save folder.
    /// </summary>
    public class ShopJobsTests : IDisposable
    {
        /// <summary>
        /// Scene paths end in a slash so a child's name can be appended directly, as in Menu +
        /// "shopButton".
        /// </summary>
        private const string Menu = "UI/Screens/MenuScreen(Clone)/";
        private const string ShopScreen = "UI/Screens/ShopScreen(Clone)/";
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own temporary folder,
        /// created before the constructor's Restart uses it.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("shop").FullName;

        public ShopJobsTests() => Restart();

        public void Dispose()
        {
            // The loop is reset first, then the folder is removed recursively with everything the
            // game wrote into it.
            EngineLoop.Reset();
            Directory.Delete(dir, true);
        }

        /// <summary>Starts the host again on the same save folder, as a restart of the game.</summary>
        private void Restart()
        {
            // Reset comes before Start, as in Dispose, so the host starts anew on the same folder;
            // tests call this mid-test to check what survives a restart.
            EngineLoop.Reset();
            Program.Start(dir);
        }


        /// <summary>
        /// Builds the path of one shop cell, e.g. Cell("BuyWithCoins", "Police") gives ShopScreen +
        /// "shopPanelParentTransform/BuyWithCoins/elementsParentTransform/Police/", to which a
        /// button name such as "selectButton" is appended.
        /// </summary>
        private static string Cell(string category, string id) => ShopScreen + "shopPanelParentTransform/" + category + "/elementsParentTransform/" + id + "/";

        /// <summary>
        /// Read anew on each use rather than cached, so after Restart these helpers reach the new
        /// host's profile and services.
        /// </summary>
        private static IUserProfileModel Model => StatisticsManager.Instance.UserProfileModel;
        private static float Coins => Model.GetWallet<SoftCurrency>().Amount;
        private static float Keys => Model.GetWallet<KeyCurrency>().Amount;
        /// <summary>
        /// Ownership means any inventory entry with that id, whatever its inventory type.
        /// </summary>
        private static bool Owns(string id) => Model.InventoryItems.Exists(item => item.InventoryId == id);
        private static IShop TheShop => ServiceLocator.Get<IShop>();
        private static IShopItem Item(string id) => TheShop.GetSkin(id);
        /// <summary>
        /// Null once the shop window is destroyed, which the back-button check relies on.
        /// </summary>
        private static ShopWindow Window => UnityEngine.Object.FindObjectOfType<ShopWindow>();

        /// <summary>
        /// Matches by name prefix so preview objects whose names carry a suffix such as "(Clone)"
        /// still count.
        /// </summary>
        private static bool Previewed(string id) =>
            UnityEngine.Object.FindObjectOfType<SkinWindowDrawer>().GetComponentsInChildren<Transform>().Any(t => t.name.StartsWith(id));

        /// <summary>
        /// Reads a private instance field of the popup by reflection and returns the transform of
        /// the component it holds; a wrong field name ends in an exception, not a false result.
        /// </summary>
        private static Transform Part(BasePopup popup, string field) =>
            ((Component)popup.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup)).transform;

        /// <summary>The popup's place for its coin effect, set apart from its other effect places.</summary>
        private static Transform CoinEffectPlace(BasePopup popup)
        {
            Transform place = Part(popup, "coinIdleEffectTransform");
            // An odd position, unlike the popup's other effect places, so an equal position later
            // shows the effect was moved to this place in particular.
            place.localPosition = new Vector3(1, 2, 0);
            return place;
        }

        /// <summary>
        /// Buys through the shop service; the callback may come later, so the loop runs half a
        /// second first, and no callback by then counts as not bought.
        /// </summary>
        private static bool Purchase(string id, bool isForce = false)
        {
            bool? result = null;
            TheShop.Purchase(Item(id), ok => result = ok, isForce);
            EngineLoop.Run(0.5f);
            return result == true;
        }

        [Fact]
        public void BallShop_CoinsForAds_BuyBall_WearIt_SurvivesRestart()
        {
            Do("click " + Menu + "shopButton", "wait 2");
            Assert.True(Window.isActiveAndEnabled);
            // Three coin offers give 300 coins together, as asserted, 100 each.
            Do("click " + ShopScreen + "BuyCoins", "click " + ShopScreen + "BuyCoins", "click " + ShopScreen + "BuyCoins", "wait 1");
            Assert.Equal(300, Coins);
            Do("click " + ShopScreen + "ballShopButton/button");
            Assert.True(Item("DefaultBall") != null && !Item("DefaultBall").IsLocked);

            // Selecting the cell then confirming with coins spends the whole 300, which the next
            // asserts show along with the skin being worn.
            Do("click " + Cell("BuyWithCoins", "BasketBall") + "selectButton", "click " + ShopScreen + "CoinsUnlockSkin", "wait 1");

            Assert.True(Owns("BasketBall"));
            Assert.Equal(0, Coins);
            Assert.Equal("BasketBall", Model.CurrentBallSkinId);
            // The ball object in the scene is named after the worn skin, so its name shows the
            // skin was applied, not only recorded.
            Assert.StartsWith("BasketBall", UnityEngine.Object.FindObjectOfType<Ball>().name);

            // After restart, ownership, the unlocked state and the worn ball must all come back
            // from the save folder.
            Restart();
            Assert.True(Owns("BasketBall") && !Item("BasketBall").IsLocked);
            Assert.Equal("BasketBall", Model.CurrentBallSkinId);
            Assert.StartsWith("BasketBall", UnityEngine.Object.FindObjectOfType<Ball>().name);
        }

        [Theory]
        [InlineData(499, false)]
        [InlineData(500, true)]
        public void CoinPrice_PaidOnlyWhenBalanceCovers(int coins, bool unlocked)
        {
            // Sets the balance one below, or exactly at, the 500 that Police costs in this test.
            Model.UpdateWallet<SoftCurrency>(coins);
            Assert.Equal(unlocked, Purchase("Police"));
            Assert.Equal(unlocked, Owns("Police"));
            Assert.Equal(unlocked, !Item("Police").IsLocked);
            // e.g. 500 coins leave 0 after buying; 499 stay 499 because the purchase is refused.
            Assert.Equal(unlocked ? coins - 500 : coins, Coins);
            // Withdrawing one more than the balance is refused, so the wallet cannot go below
            // zero.
            Assert.False(Model.UpdateWallet<SoftCurrency>(-(Coins + 1)));
        }

        [Fact]
        public void AdUnlock_RewardedVideoUnlocksSelectedSkin()
        {
            // Selecting an ad cell and pressing the ad unlock grants the skin within the
            // one-second wait.
            Do("click " + Menu + "shopButton", "wait 2", "click " + Cell("BuyWithAds", "Farmer") + "selectButton", "click " + ShopScreen + "AdUnlockSkin", "wait 1");
            Assert.True(Owns("Farmer"));
            Assert.False(Item("Farmer").IsLocked);
        }

        [Fact]
        public void UnlockRandom_UnlocksALockedAdSkin()
        {
            Do("click " + Menu + "shopButton", "wait 2", "click " + Cell("BuyWithAds", "Farmer") + "selectButton");
            // Called on the window directly rather than through a click; the test expects Farmer
            // to be the skin it unlocks.
            Window.OnUnlockRandom();
            EngineLoop.Run(1);
            Assert.True(Owns("Farmer"));
        }

        [Fact]
        public void RevealAndCancelUnlockOptions_GrantNothing()
        {
            // Pressing the cell's unlock button only shows the unlock options; with a zero balance
            // nothing is bought.
            Do("click " + Menu + "shopButton", "wait 2", "click " + Cell("BuyWithCoins", "Police") + "selectButton",
                "click " + ShopScreen + "shopPanelParentTransform/BuyWithCoins/elementsParentTransform/Police/unlockButton");
            Assert.False(Owns("Police"));
            // Moving the selection to another cell still grants neither skin and spends no coins.
            Do("click " + Cell("BuyWithCoins", "Pirate") + "selectButton");
            Assert.False(Owns("Police") || Owns("Pirate"));
            Assert.Equal(0, Coins);
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(3, true)]
        public void KeyPrice_SpentOnlyWhenEnough(int keys, bool unlocked)
        {
            // Two keys fall one short of the three Santa costs here; with three, all are spent
            // down to zero.
            Profile.Inst.AddKeys(keys);
            Assert.Equal(unlocked, Purchase("Santa"));
            Assert.Equal(unlocked, Owns("Santa"));
            Assert.Equal(unlocked ? 0 : keys, Keys);
        }

        [Fact]
        public void Instagram_UnlocksWhenPlayerComesBack()
        {
            bool? result = null;
            // No loop run here: the callback must not fire at purchase time, only once the game is
            // resumed.
            TheShop.Purchase(Item("Cowboy"), ok => result = ok);
            Assert.Null(result);
            Assert.False(Owns("Cowboy"));
            // SendMessage calls OnApplicationPause(false) synchronously, as on a resume, so the
            // result is set before the next assert.
            StatisticsManager.Instance.gameObject.SendMessage("OnApplicationPause", false);
            Assert.True(result);
            Assert.True(Owns("Cowboy"));
        }

        [Theory]
        [InlineData(2, false)]
        [InlineData(3, true)]
        public void DaysPlayed_UnlockFromThePrice(int days, bool unlocked)
        {
            // The days-played count read from PlayerPrefs decides the unlock: 2 is refused, 3 is
            // enough.
            PlayerPrefs.SetInt("DaysInGame", days);
            Assert.Equal(unlocked, Purchase("Robot"));
            Assert.Equal(unlocked, Owns("Robot"));
        }

        [Fact]
        public void SpecialMissions_RefusedUntilDone_ChallengeUnlocksOnWin()
        {
            // Ironman's mission is not done on a fresh profile, so the purchase is refused.
            Assert.False(Purchase("Ironman"));
            Assert.False(Owns("Ironman"));
            bool? won = null;
            // Wizard's purchase stays pending; its callback is fired by the challenge result, not
            // by the purchase call.
            TheShop.Purchase(Item("Wizard"), ok => won = ok);
            Assert.False(Owns("Wizard"));
            ((Planets.Challenges.ChallengeManager)CrosspromoViewScreenModel.ChallengeManager).Finish(Planets.Challenges.ChallengeResults.Win);
            // Finishing the challenge with a win completes the pending purchase synchronously.
            Assert.True(won);
            Assert.True(Owns("Wizard"));
        }

        [Fact]
        public void NoAds_BillingUnpaid_NothingGranted_PaidOnlyByTest()
        {
            // Without a paid billing result the buy grants nothing and the popup stays open.
            Do("click " + Menu + "adsButton", "wait 1", "click UI/Popups/NoAdsPopup/buyButton", "wait 1");
            Assert.False(StatisticsManager.Instance.IsNoAds);
            Assert.True(UnityEngine.Object.FindObjectOfType<NoAdsPopup>().isActiveAndEnabled);
            // Restoring finds no earlier paid purchase, so no-ads stays off.
            Do("click " + Menu + "restoreButton", "wait 1");
            Assert.False(StatisticsManager.Instance.IsNoAds);

            // Marks only the next billing purchase as paid, so the second buy succeeds and is kept
            // across the restart.
            UnityPurchasing.TestOnlyPayNextPurchase();
            Do("click UI/Popups/NoAdsPopup/buyButton", "wait 2");
            Assert.True(StatisticsManager.Instance.IsNoAds);
            Restart();
            Assert.True(StatisticsManager.Instance.IsNoAds);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BuyHumanPopup_AfterWonLevels_OffersAHeroForCoins_ThenTheGift_ThenTheNextLevel(bool enoughCoins)
        {
            // Offered once the counter of completed levels (five in the scene) runs out.
            Generator generator = UnityEngine.Object.FindObjectOfType<Generator>();
            // Five won levels run the counter out; the popup must not appear before the last of
            // them.
            for (int level = 1; level <= 5; level++)
            {
                Assert.Null(UnityEngine.Object.FindObjectOfType<BuyHumanPopup>());
                // Level 4 is the bonus level: its first two of three kicks.
                if (level == 4) Do("wait 2", "drag UI/DragArea 540 960", "wait 3", "drag UI/DragArea 540 960", "wait 1");
                // Each level is a kick by drag, a long wait for play to end, then the end screen's
                // next-level button.
                Do("wait 2", "drag UI/DragArea 540 960", "wait 120", "click UI/Screens/EndScreen(Clone)/nextLevelButton", "wait 1");
            }
            // Kept so the end can check that the popups' continuation moves exactly one level on.
            int won = generator.CurrentLevelNumber;
            // Clears earlier events under the list's lock so the later Contains sees only events
            // from the popups on.
            lock (Firebase.Analytics.FirebaseAnalytics.LoggedEvents) Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
            BuyHumanPopup popup = UnityEngine.Object.FindObjectOfType<BuyHumanPopup>();
            Assert.True(popup.isActiveAndEnabled);
            // A locked hero sold for coins.
            var hero = (IShopItem)typeof(BuyHumanPopup).GetField("bouthItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(popup);
            Assert.True(hero.InventoryType == InventoryType.Human && Item(hero.InventoryId).IsLocked && ((IGood)Item(hero.InventoryId)).Value is SoftCurrency);
            // The balance is set to the cost or one below it, e.g. a cost of 300 gives 300 or 299.
            float coins = hero.Cost - (enoughCoins ? 0 : 1);
            // UpdateWallet takes a change, so adding coins minus the current balance leaves
            // exactly coins in the wallet.
            Model.UpdateWallet<SoftCurrency>(coins - Coins);
            // Moved apart first, so the later equality shows the coin effect went to this place
            // only when the hero was bought.
            Transform coinPlace = CoinEffectPlace(popup);
            Do("click UI/Popups/BuyHumanPopup/buyButton", "wait 5");
            Assert.Equal(enoughCoins, Owns(hero.InventoryId));
            Assert.Equal(enoughCoins, Part(popup, "coinIdleEffect").localPosition == coinPlace.localPosition);
            // At exactly the cost the purchase leaves zero; one short, it is refused and the
            // balance is unchanged.
            Assert.Equal(enoughCoins ? 0 : coins, Coins);
            if (enoughCoins) Assert.Equal(hero.InventoryId, Model.CurrentSkinId);
            else Do("wait 2", "click UI/Popups/BuyHumanPopup/nextButton", "wait 2");
            Assert.False(popup.isActiveAndEnabled);
            // Then the gift (five levels in): claimed, it gives a skin not owned yet.
            Assert.True(UnityEngine.Object.FindObjectOfType<GiftPopup>().isActiveAndEnabled);
            // Claiming the gift must add exactly one inventory entry.
            int items = Model.InventoryItems.Count;
            Do("click UI/Popups/PrizePopup/openButton", "click UI/Popups/PrizePopup/claimButton", "wait 2");
            Assert.Equal(items + 1, Model.InventoryItems.Count);
            // The popups' continuation goes on as a won level (the skip reported), to the next level.
            Assert.Contains(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.Name == "buy_human_popup_missed");
            // The continuation ends one level on from the level recorded before the popups.
            Assert.Equal(won + 1, generator.CurrentLevelNumber);
        }

        [Fact]
        public void BuyHumanPopup_MinorCoinsReward_ShowsTheNextSkin_ThenCloses()
        {
            // An offer for coins, skipped, leaves the popup its shop; then a minor coins reward is bought.
            Model.UpdateWallet<SoftCurrency>(500);
            // The coins offer is skipped with next and the minor-coins offer is bought, both for
            // Police on a 500 balance.
            foreach (RewardType type in new[] { RewardType.Coins, RewardType.CoinsMinor })
            {
                Common.PopupManager.Instance.ShowBuyHumanPopup(new BuyHumanPopupInfo { PlashkaInfo = new PlashkaInfo { Type = type, ShopItem = Item("Police") } }, null);
                Do("wait 1", "click UI/Popups/BuyHumanPopup/" + (type == RewardType.Coins ? "nextButton" : "buyButton"), "wait 3");
            }
            // Passing true includes inactive objects, which is needed because the popup is closed
            // by now.
            BuyHumanPopup popup = UnityEngine.Object.FindObjectOfType<BuyHumanPopup>(true);
            Assert.True(Owns("Police"));
            // The closed popup still holds a skin preview drawer among its children, active or
            // not.
            Assert.NotNull(popup.GetComponentInChildren<SkinWindowDrawer>(true));
            Assert.False(popup.isActiveAndEnabled);
        }

        [Fact]
        public void ChallengeWelcomePopup_StartsTheChallenge()
        {
            bool started = false;
            Action onStart = () => started = true;
            // A static event, so the handler is removed in finally and cannot fire in later tests.
            ChallengeWelcomePopup.OnChallengeStart += onStart;
            try
            {
                Common.PopupManager.Instance.ShowChallengeWelcomePopup();
                // Found after the popup is shown, and moved apart so the burst's place can be told
                // from the others.
                Transform coinPlace = CoinEffectPlace(UnityEngine.Object.FindObjectOfType<ChallengeWelcomePopup>());
                Do("wait 1", "click UI/Popups/ChallengeWelcomePopup/startButton", "wait 1");
                Assert.True(started);
                // The coins' burst plays where the coins were.
                Assert.Equal(coinPlace.localPosition, Part(UnityEngine.Object.FindObjectOfType<ChallengeWelcomePopup>(true), "coinIdleEffect").localPosition);
            }
            finally
            {
                ChallengeWelcomePopup.OnChallengeStart -= onStart;
            }
        }

        [Fact]
        public void DailyReward_ClaimedOnceADay_SurvivesRestart()
        {
            Common.PopupManager.Instance.ShowDailyPopup();
            Do("wait 1");
            // Each later cell is labelled with its own day.
            Assert.Equal("DAY 3", GameObject.Find("UI/Popups/DailyPopup/day2/dayText").GetComponent<UnityEngine.UI.Text>().text);
            // Claiming the first day gives Farmer and records both the claim and the day index as
            // 1.
            Do("click UI/Popups/DailyPopup/claimButton", "wait 8");
            Assert.True(Owns("Farmer"));
            Assert.Equal(1, PlayerPrefs.GetInt(DailyPopup.PREF_KEY, 0));
            Assert.Equal(1, PlayerPrefs.GetInt(ShopTestLogic.SHOP_DAY, 0));
            // A claim leaves the popup unavailable for the rest of the day.
            Assert.False(Common.PopupManager.Instance.IsDailyPopupAvailable);

            Restart();
            Assert.True(Owns("Farmer"));
            Common.PopupManager.Instance.ShowDailyPopup();
            // Showing and claiming again on the same day after a restart adds no coins and leaves
            // the day index at 1.
            Do("wait 1", "click UI/Popups/DailyPopup/claimButton", "wait 8");
            Assert.Equal(0, Coins);
            Assert.Equal(1, PlayerPrefs.GetInt(ShopTestLogic.SHOP_DAY, 0));

            // Later days: the ball's day gives the ball; a free spin's day adds a spin. Each moves on a day.
            PlayerPrefs.SetInt(ShopTestLogic.SHOP_DAY, 3);
            // The third reward entry of the loaded remote config is changed to no coins, a gift
            // and no reward, which makes it the free-spin day.
            var spinDay = CompanyAPI.GetInstance().remoteConfig.DailyReward.RewardInfos[2];
            spinDay.coinAmount = 0;
            spinDay.isGift = true;
            spinDay.Reward = null;
            // Two claims from day index 3: one gives BeachBall, the other one roulette spin,
            // moving the index to 5.
            for (int day = 0; day < 2; day++)
            {
                // Deleting the claim key makes the popup claimable again without waiting a day.
                PlayerPrefs.DeleteKey(DailyPopup.PREF_KEY);
                Common.PopupManager.Instance.ShowDailyPopup();
                Do("wait 1", "click UI/Popups/DailyPopup/claimButton", "wait 8");
            }
            Assert.Contains(Model.InventoryItems, item => item.InventoryId == "BeachBall" && item.InventoryType == InventoryType.Ball);
            Assert.Equal(1, PlayerPrefs.GetInt(Inst.ROULETTE_SPIN_COUNT_NAME, 0));
            Assert.Equal(5, PlayerPrefs.GetInt(ShopTestLogic.SHOP_DAY, 0));
        }

        [Fact]
        public void GameKey_CollectedOnThePitch_CountsAndSurvivesRestart()
        {
            // The stage with the lowest z position gets the key.
            Stage stage = UnityEngine.Object.FindObjectsOfType<Stage>().OrderBy(s => s.transform.position.z).First();
            stage.CreateGameKey();
            // A short run lets the created key appear in the scene.
            EngineLoop.Run(0.1f);
            GameKey key = UnityEngine.Object.FindObjectOfType<GameKey>();
            Ball ball = UnityEngine.Object.FindObjectOfType<Ball>();
            // Both the transform and the rigidbody are moved so the physics step sees the ball at
            // the key.
            ball.transform.position = key.transform.position;
            ball.GetComponent<Rigidbody>().position = key.transform.position;
            EngineLoop.Run(0.5f);
            // One key is collected; the same count must come back after the restart.
            Assert.Equal(1, Keys);
            // One key lights one slot of the bar (the bar counts GameKeyCountPerChest keys a chest).
            var slots = UnityEngine.Object.FindObjectsOfType<KeyImage>().ToDictionary(k => k.name, k => k.ViewCanvasGroup.alpha);
            // Compares the alpha of key2 and key3 as one tuple: 0 and 1 after a single key.
            Assert.Equal((0f, 1f), (slots["key2"], slots["key3"]));
            Restart();
            Assert.Equal(1, Keys);
        }

        [Fact]
        public void Shop_SwipePages_SwitchTabs()
        {
            // The shop opens on the worn hero's page (Coins); a swipe goes a page on and previews its first item.
            Do("click " + Menu + "shopButton", "wait 2", "drag " + ShopScreen + "_pager -400 0", "wait 1");
            SwipeControllerV pager = UnityEngine.Object.FindObjectOfType<SwipeControllerV>();
            // The swipe moves the pager to page 2, whose first item, Farmer, is previewed.
            Assert.Equal(2, pager.CurrentPage);
            Assert.True(Previewed("Farmer"));
            // The swipe also clears the category guide flag; 1 is only the default read if the key
            // is missing.
            Assert.Equal(0, PlayerPrefs.GetInt("should_show_category_guid", 1));
            // A cell selected on the Heroes tab is not the selected one on the Balls tab, and the
            // Balls tab shows only its own goods.
            Do("click " + Cell("BuyWithCoins", "Police") + "selectButton", "click " + ShopScreen + "ballShopButton/button", "wait 1");
            // Switching to the Balls tab resets the pager to its first page.
            Assert.Equal(0, pager.CurrentPage);
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>(), b => b.name == "BuyCoins");
            // parent.parent is the category panel above elementsParentTransform; on this tab only
            // PlanetBall sits in Legendary.
            Assert.Equal(new[] { "PlanetBall" }, UnityEngine.Object.FindObjectsOfType<ShopListElement>().Where(e => e.transform.parent.parent.name == "Legendary").Select(e => e.name));
            Do("click " + Cell("BuyWithCoins", "BasketBall") + "selectButton", "wait 1");
            Assert.True(Previewed("BasketBall"));
            // A preview cleared by Destroy is drawn again for the same skin.
            UnityEngine.Object.FindObjectOfType<SkinWindowDrawer>().Destroy();
            UnityEngine.Object.FindObjectOfType<SkinWindowDrawer>().Initialize(Item("BasketBall"));
            Do("wait 1");
            Assert.True(Previewed("BasketBall"));
            Do("click " + ShopScreen + "humanShopButton/button", "wait 1");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ShopListElement>(), e => e.name == "Police");

            // Closes through the back handler directly; two seconds let the window be destroyed
            // and the menu return.
            Window.OnBackButtonClicked();
            EngineLoop.Run(2);
            Assert.Null(Window);
            Assert.True(UnityEngine.Object.FindObjectOfType<MenuScreen>().isActiveAndEnabled);
            // Opened again, the shop fills the panels it made: one a category.
            Do("click " + Menu + "shopButton", "wait 2");
            // Exactly one Legendary panel exists after reopening, and Police is still listed.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ShopPanel>(), p => p.name == "Legendary");
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ShopListElement>(), e => e.name == "Police");
        }

        [Fact]
        public void BallShop_OpensFromTheMenuHighlight_WhenABallIsAffordable()
        {
            // The coins are set before the restart so the menu is built at start with a ball
            // already affordable.
            Model.UpdateWallet<SoftCurrency>(300);
            Restart();
            // The highlight opens the ball tab: BasketBall is listed and the hero Police is not.
            Do("click " + Menu + "NewAvailableForPurchase", "wait 2");
            Assert.True(Window.isActiveAndEnabled);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ShopListElement>(), e => e.name == "BasketBall");
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ShopListElement>(), e => e.name == "Police");
        }
    }
}
