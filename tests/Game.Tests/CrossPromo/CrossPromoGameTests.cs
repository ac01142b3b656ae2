using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Common;
using Dratenex.CrossPromo;
using Dratenex.CrossPromo.Adapter.ServiceLocator;
using Dratenex.CrossPromo.Analytics;
using Firebase.Analytics;
using LocalServers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static Game.Tests.Commands;

namespace Game.Tests.CrossPromo
{
    /// <summary>
    /// The cross-promo chain in the game, started as the host starts it, against the stand-in
    /// server (its shipped data files unless a test gives others).
    /// </summary>
    [Collection("CrossPromo")]
    public class CrossPromoGameTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty temp folder,
        /// deleted again in Dispose.
        /// </summary>
        private readonly string dataDir = Directory.CreateTempSubdirectory("xpromo-game").FullName;
        /// <summary>
        /// Set only by Serve, so it stays null in a test that never serves, hence the null check in
        /// Dispose.
        /// </summary>
        private CrossPromoServer server;

        /// <summary>
        /// Stops the game and clears static engine and installer state before the server it talks
        /// to is disposed; a folder that cannot be deleted is left behind rather than failing the
        /// test.
        /// </summary>
        public void Dispose()
        {
            Program.Quit();
            EngineLoop.Reset();
            NoInstaller();
            server?.Dispose();
            LocalSettings.Restore();
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }

        private void Serve(string serverData = null)
        {
            // A null serverData keeps the server's own data; the theory passes a folder of its own
            // instead.
            server = new CrossPromoServer(0, serverData);
            // These must be set before StartGame; the theory replaces the geolocation one after
            // Serve.
            Environment.SetEnvironmentVariable("CROSSPROMO_CONFIG_URL", server.Url + "crosspromo.json");
            Environment.SetEnvironmentVariable("PRINOMEX_GEOLOCATION_URL", server.Url + "json/");
            Environment.SetEnvironmentVariable("ANALYTICS_COUNTRY_URL", server.Url + "freegeoip/json/");
            Environment.SetEnvironmentVariable("CROSS_PROMO_MSG", server.Url + "crosspromo_msg.json");
        }

        /// <summary>A start of the game as a new process has it: no installer from before.</summary>
        private void StartGame()
        {
            // Quitting and resetting first lets a test start the game twice; the second start in
            // SecondStart then sees only what persisted in dataDir.
            Program.Quit();
            EngineLoop.Reset();
            NoInstaller();
            Program.Start(dataDir);
        }

        /// <summary>
        /// Statics outlive a Program.Quit, so the private static singleton field is nulled by
        /// reflection; if that field is renamed, GetField gives null and this line throws.
        /// </summary>
        private static void NoInstaller() =>
            typeof(CrossPromoInstaller<CrossPromoManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        /// <summary>
        /// Looked up anew on each use because every start builds new objects; a start without a
        /// "UI" object throws here.
        /// </summary>
        private static CrossPromoView MainView =>
            GameObject.Find("UI").transform.Find("UiManager/crossPromoMainScreenView").GetComponent<CrossPromoView>();


        /// <summary>Once the country is known the GDPR popup opens (else the menu's GDPR button
        /// opens it), and the player closes it.</summary>
        private void CloseGdprPopup()
        {
            // Waits up to 20 seconds of wall time for the country request to reach the server.
            Assert.True(Until(() => server.Requests.Any(r => r.StartsWith("GET /freegeoip/json/")), 20));
            // One frame for the popup that the answer opens.
            EngineLoop.Run(1);
            // No popup opened by itself, so it is opened the way the menu's GDPR button would.
            if (Gdpr() == null) PopupManager.Instance.ShowGdpr();
            EngineLoop.Run(1);
            Program.Command("click " + Program.PathOf(Gdpr().transform) + "/closeButton");
        }

        /// <summary>
        /// Null when no GDPR popup is open; more than one open GDPR popup makes SingleOrDefault
        /// throw.
        /// </summary>
        private static BasePopup Gdpr() => PopupManager.GetActivePopup().SingleOrDefault(p => p.PopupType == PopupType.GDPR);

        /// <summary>
        /// Throws when the view has no "_headerCopy" child.
        /// </summary>
        private static string Header(CrossPromoView view) => view.transform.Find("_headerCopy").GetComponent<Text>().text;

        /// <summary>
        /// The true argument also finds an inactive player; the view itself must still be active in
        /// the hierarchy to count.
        /// </summary>
        private static bool Playing(CrossPromoView view) =>
            view.gameObject.activeInHierarchy && view.GetComponentInChildren<VideoPlayer>(true).isPlaying;

        [Fact]
        public void AfterGdpr_TheMainScreenPlaysABannerOfTheConfig_AndAClickOpensItsStore()
        {
            Serve();
            // Cleared under the same lock the list is used with, so only events from this start
            // are counted.
            lock (FirebaseAnalytics.LoggedEvents) FirebaseAnalytics.LoggedEvents.Clear();
            StartGame();
            CloseGdprPopup();

            Assert.True(Until(() => Playing(MainView), 20));
            var video = MainView.GetComponentInChildren<VideoPlayer>(true);
            // The played file lies in the game's local cache folder, not at a server URL.
            Assert.StartsWith(Path.Combine(Application.persistentDataPath, "crosspromo"), video.url);
            Assert.Contains(Header(MainView), new[] { "Try our puzzle game", "Race with friends" });
            Assert.Contains(FirebaseAnalytics.LoggedEvents, e => e.Name == CrossPromoConstants.CrossPromoImpression);

            Program.Command("click " + Program.PathOf(MainView.transform));

            Assert.Contains(FirebaseAnalytics.LoggedEvents, e => e.Name == CrossPromoConstants.CrossPromoClick);
            Assert.StartsWith("https://play.example/store/apps/details?id=com.example.", Application.lastOpenedURL);
            // Server log entries carry the status, so this waits for the message fetch to succeed.
            Assert.True(Until(() => server.Requests.Contains("GET /crosspromo_msg.json 200"), 20));
        }

        [Fact]
        public void SecondStart_PlaysTheVideoFromTheCache_WithoutDownloadingIt()
        {
            Serve();
            StartGame();
            CloseGdprPopup();
            Assert.True(Until(() => Playing(MainView), 20));
            var cached = MainView.GetComponentInChildren<VideoPlayer>(true).url;

            // Only requests from the second start stay in the log.
            lock (server.Requests) server.Requests.Clear();
            // The consent is given: no popup asks again, and the banner plays.
            StartGame();

            Assert.True(Until(() => Playing(MainView), 20));
            Assert.StartsWith(Path.GetDirectoryName(cached), MainView.GetComponentInChildren<VideoPlayer>(true).url);
            // The cached video is not fetched again; a HEAD request to the video path still
            // reaches the server.
            Assert.DoesNotContain(server.Requests, r => r.StartsWith("GET /video/"));
            Assert.Contains(server.Requests, r => r.StartsWith("HEAD /video/"));
        }

        [Fact]
        public void ConsentClosedOverTheGameScreen_TheMenuBannerWaitsForTheMenu()
        {
            Serve();
            lock (FirebaseAnalytics.LoggedEvents) FirebaseAnalytics.LoggedEvents.Clear();
            StartGame();
            // The game screen is up before consent, so the downloaded banner has to wait.
            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Game);
            CloseGdprPopup();
            Assert.True(Until(() => server.Requests.Any(r => r.StartsWith("GET /video/")), 20));
            // Two frames in which the view could have wrongly come up.
            EngineLoop.Run(2);
            Assert.False(MainView.gameObject.activeSelf);
            Assert.DoesNotContain(FirebaseAnalytics.LoggedEvents, e => e.Name == CrossPromoConstants.CrossPromoImpression);

            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Menu);
            Assert.True(Until(() => Playing(MainView), 20));
        }

        [Fact]
        public void HiddenBanner_MovesToTheOtherAd()
        {
            Serve();
            StartGame();
            CloseGdprPopup();
            Assert.True(Until(() => Playing(MainView), 20));
            var first = Header(MainView);

            // Hiding the view and asking for the main-screen banner again must bring a different
            // ad.
            MainView.Hide();
            UiManager.Instance.ShowMainScreenCrossPromo();

            Assert.True(Until(() => Playing(MainView) && Header(MainView) != first, 20));
        }

        [Fact]
        public void RestartScreen_PlaysItsOwnBanner_TheNextOneEachTime_WithinItsLimits()
        {
            var serverData = Path.Combine(dataDir, "server");
            // Finds the server's shipped data relative to this source file's compile-time path, so
            // the source tree must exist at run time.
            var standIn = Path.Combine(Path.GetDirectoryName(SourceFile()), "..", "..", "..", "stubs", "CrossPromoServer", "data");
            foreach (var file in Directory.GetFiles(standIn, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(serverData, Path.GetRelativePath(standIn, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                // File.Copy throws on an existing file, which the fresh dataDir rules out.
                File.Copy(file, copy);
            }
            var config = Path.Combine(serverData, "crosspromo.json");
            // Plain text replacement: if the JSON spacing differs, nothing changes and the limits
            // stay at 0.
            File.WriteAllText(config, File.ReadAllText(config).Replace("\"impressionLimit\": 0", "\"impressionLimit\": 1").Replace("\"repeat\": 0", "\"repeat\": 1"));
            Serve(serverData);
            lock (FirebaseAnalytics.LoggedEvents) FirebaseAnalytics.LoggedEvents.Clear();
            StartGame();
            var view = GameObject.Find("UI").transform.Find("UiManager/crossPromoRestartScreenView").GetComponent<CrossPromoView>();

            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Restart);
            Assert.True(Until(() => Playing(view), 20));
            Assert.False(MainView.gameObject.activeSelf);
            var first = Header(view);

            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Game);
            Assert.False(view.gameObject.activeSelf);
            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Restart);
            Assert.True(Until(() => Playing(view) && Header(view) != first, 20));

            // The counters compare with <=, so a limit of 1 lets two impressions through.
            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Game);
            UiManager.Instance.SHOW_TEST_SCREEN(ScreenType.Restart);
            // After the third showing, two frames pass without the view coming up.
            EngineLoop.Run(2);
            Assert.False(view.gameObject.activeSelf);
            Assert.Equal(2, FirebaseAnalytics.LoggedEvents.Count(e => e.Name == CrossPromoConstants.CrossPromoImpression && (string)e.Parameters["placement"] == "restart"));
        }

        /// <summary>
        /// CallerFilePath fills in the path of this file at compile time.
        /// </summary>
        private static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string file = "") => file;

        [Theory]
        [InlineData("{}", "json/")]
        [InlineData(null, "missing/")]
        public void EmptyConfig_OrFailedLookup_HidesTheView_WithoutAnError(string config, string geoPath)
        {
            string serverData = null;
            if (config != null)
            {
                // Creates server/json and takes its parent, the server folder, as the data root.
                serverData = Directory.CreateDirectory(Path.Combine(dataDir, "server", "json")).Parent.FullName;
                File.WriteAllText(Path.Combine(serverData, "crosspromo.json"), config);
                // Gives the lookup a country, so this case tests only the empty config.
                File.WriteAllText(Path.Combine(serverData, "json", "index.json"), "{\"country\":\"Germany\",\"countryCode\":\"DE\"}");
            }
            Serve(serverData);
            // Overrides the URL that Serve set, choosing the lookup for this case.
            Environment.SetEnvironmentVariable("PRINOMEX_GEOLOCATION_URL", server.Url + geoPath);
            var errors = new StringWriter();
            var stderr = Console.Error;
            // Standard error is captured to check for exception text and restored in finally, even
            // when an assertion fails.
            Console.SetError(errors);
            var hidden = false;
            try
            {
                StartGame();
                // Subscribed after StartGame, since the view exists only then.
                MainView.OnHide += () => hidden = true;
                CloseGdprPopup();
                Assert.True(Until(() => hidden, 20));
            }
            finally { Console.SetError(stderr); }

            Assert.False(MainView.gameObject.activeSelf);
            Assert.DoesNotContain("Exception", errors.ToString());
        }
    }
}
