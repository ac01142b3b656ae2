/*
 * Exercises the cross-promo pieces against a per-test LocalServer. The repository turns served
 * config JSON into banners filtered by level, country and app. The model picks and limits banners,
 * and the cache controller stores videos named by URL and ETag. A view bound through
 * CrossPromoController plays the video, tracks it and opens the store. Each test instance gets its
 * own server, temp persistentDataPath and reset statics, and RequestBanner and CacheOnce wait on
 * events with a bound so that a missing event fails the test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AppsFlyerSDK;
using Core.Utils;
using Dratenex.CrossPromo;
using Dratenex.CrossPromo.Analytics;
using Dratenex.CrossPromo.Cache;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.Data;
using Dratenex.CrossPromo.Utils;
using Dratenex.RemoteConfig.Segmentation;
using Prinomex.Base;
using Prinomex.Utils.Geolocation;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using PromoId = Dratenex.CrossPromo.CrossPromo;

namespace Game.Tests.CrossPromo
{
    /// <summary>
    /// The cross-promo library parts on their own: config JSON and geolocation from a local server
    /// (reached through CROSSPROMO_CONFIG_URL and PRINOMEX_GEOLOCATION_URL), files in a temp folder.
    /// </summary>
    [Collection("CrossPromo")]
    public class CrossPromoTests : IDisposable
    {
        /// <summary>
        /// Bound on every event wait, so a lost event fails the test after 20 seconds instead of
        /// blocking the run.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server on a fresh
        /// port with its own routes.
        /// </summary>
        private readonly LocalServer server = new LocalServer();
        /// <summary>
        /// Per-test folder that becomes Application.persistentDataPath, so disk copies of config
        /// and cached videos from one test are not seen by another.
        /// </summary>
        private readonly string dataPath = Directory.CreateTempSubdirectory("xpromo").FullName;
        /// <summary>
        /// Last completed level 2, shared by PlayerLevelCondition and every model built here; the
        /// level cases of the first test rest on this number.
        /// </summary>
        private readonly Stats stats = new Stats { LastCompletedLevel = 2 };

        private class Stats : IGameStatsProvider
        {
            public int LastCompletedLevel { get; set; }
        }

        /// <summary>
        /// Supplies the banner list that the cache tests set on UserController.Instance before the
        /// cache controller starts.
        /// </summary>
        private class Promos : ICrossPromoManager
        {
            public IEnumerable<CrossPromoData> CrossPromoList { get; set; }
        }

        /// <summary>
        /// Keeps the tracked events in order, so tests can check both how many there are and the
        /// impression-then-click sequence.
        /// </summary>
        private class Recorder : IAnalytics
        {
            public readonly List<(string Name, Dictionary<string, object> Parameters)> Events = new List<(string, Dictionary<string, object>)>();
            public void Track(string eventName, Dictionary<string, object> parameters) => Events.Add((eventName, parameters));
        }

        /// <summary>
        /// Environment variables and the static conditions are process-wide, so each test resets
        /// them. The URLs point at this instance's server, the country list is emptied, the level
        /// comes from stats and no segment is chosen.
        /// </summary>
        public CrossPromoTests()
        {
            Application.persistentDataPath = dataPath;
            Environment.SetEnvironmentVariable("CROSSPROMO_CONFIG_URL", server.Url + "crosspromo.json");
            Environment.SetEnvironmentVariable("PRINOMEX_GEOLOCATION_URL", server.Url + "json/");
            InAppCampaignCondition.TargetCountries.Clear();
            PlayerLevelCondition.GameStatsProvider = stats;
            SegmentationUtils.CurrentSegment = null;
        }

        /// <summary>
        /// A failure to delete the temp folder, for example while a file is still open, is ignored.
        /// Restore puts the URLs back on the closed port, so later code reaches no live server.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
            LocalSettings.Restore();
        }

        /// <summary>
        /// Builds one banner entry with a default and a B variant. B's weight is tripled, its
        /// header gets a " B" suffix, and both variants point bannerUrl at this server's video
        /// path. For example, Entry(id, "ad-1", 1, "Mine") gives weights 1 and 3 and headers Mine
        /// and Mine B.
        /// </summary>
        private string Entry(string package, string ad, int weight, string header) =>
            "{\"package\":\"" + package + "\",\"campaign_id\":\"cmp\",\"ad_id\":\"" + ad + "\"," +
            "\"weight\":[{\"segment\":\"default\",\"value\":" + weight + "},{\"segment\":\"B\",\"value\":" + (weight * 3) + "}]," +
            "\"playStoreUrl\":\"https://play.example/" + ad + "\",\"appStoreUrl\":\"https://apps.example/" + ad + "\"," +
            "\"content\":[{\"segment\":\"default\",\"header\":\"" + header + "\",\"footer\":\"f\",\"playButton\":\"PLAY\",\"bannerUrl\":\"" + server.Url + "video/" + ad + ".mp4\"}," +
            "{\"segment\":\"B\",\"header\":\"" + header + " B\",\"footer\":\"f\",\"playButton\":\"PLAY\",\"bannerUrl\":\"" + server.Url + "video/" + ad + ".mp4\"}]}";

        /// <summary>
        /// Builds a feature block in which impressionLimit is always 0, while minLevelNumber,
        /// repeat and clickLimit come from the caller.
        /// </summary>
        private static string Feature(int minLevel, int repeat, int clickLimit, params string[] entries) =>
            "{\"minLevelNumber\":" + minLevel + ",\"impressionLimit\":0,\"clickLimit\":" + clickLimit + ",\"repeat\":" + repeat +
            ",\"banners\":[" + string.Join(",", entries) + "]}";

        /// <summary>
        /// Serves one config object whose keys are feature names, each mapped to a Feature block.
        /// </summary>
        private void ServeConfig(params (string Key, string Feature)[] features) =>
            server.Set("/crosspromo.json", "{" + string.Join(",", features.Select(f => "\"" + f.Key + "\":" + f.Feature)) + "}");

        /// <summary>
        /// Wires the repository with the feature prefix set to crosspromo; the cache stays null
        /// unless a test passes one.
        /// </summary>
        private static CrossPromoRepository NewRepository(CrossPromoCacheController cache = null)
        {
            var config = ScriptableObject.CreateInstance<CrossPromoConfig>();
            config.featurePrefix = "crosspromo";
            return new CrossPromoRepository(new CrossPromoStorage(config),
                new CrossPromoFeatureProcessor(new GeolocationManager(), new CrossPromoFeatureSelector(config), config), cache);
        }

        /// <summary>
        /// Starts a model and waits for its first answer. The handlers are attached before
        /// OnBannerRequested, so an answer raised during that call is not missed. Later banners
        /// keep being added to the returned list, and the assert fails the test when the first
        /// answer was no banner.
        /// </summary>
        private async Task<(CrossPromoModel Model, List<CrossPromoBanner> Loaded)> RequestBanner(CrossPromoRepository repository)
        {
            var model = new CrossPromoModel(repository, stats);
            model.Init();
            var loaded = new List<CrossPromoBanner>();
            var first = new TaskCompletionSource<bool>();
            model.OnCrossPromoLoaded += banner => { loaded.Add(banner); first.TrySetResult(true); };
            model.OnNoCrossPromo += () => first.TrySetResult(false);
            model.OnBannerRequested();
            Assert.True(await first.Task.WaitAsync(Timeout));
            return (model, loaded);
        }

        [Fact]
        public async Task ConfigJson_GivesTheBannersOfAPromoId_FilteredByLevelCountryAndApp()
        {
            // With segment B chosen and the lookup answering DE, the country condition passes and
            // B's variant is used.
            InAppCampaignCondition.TargetCountries.Add("DE");
            SegmentationUtils.CurrentSegment = "B";
            server.Set("/json/", "{\"country\":\"Germany\",\"countryCode\":\"DE\"}");
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(3, 0, 0, Entry(Application.identifier, "ad-1", 1, "Mine"), Entry("com.other.app", "ad-2", 1, "Other"))),
                ("crosspromo_later_android", Feature(4, 0, 0, Entry(Application.identifier, "ad-3", 1, "Later"))),
                ("unrelated_android", Feature(0, 0, 0, Entry(Application.identifier, "ad-4", 1, "Unrelated"))));

            var repository = NewRepository();
            // Of the recommendation feature's two entries, only the one for this app's own package
            // remains, and last completed level 2 still passes minLevelNumber 3.
            var banner = Assert.Single(await repository.GetCrossPromo(PromoId.RECOMMENDATION_ID));

            // Segment B gives the header Mine B and a weight of 1 × 3 = 3.
            Assert.Equal(("ad-1", "cmp", "Mine B", 3f), (banner.Ad, banner.CampaignId, banner.Header, banner.Weight));
            Assert.Equal(server.Url + "video/ad-1.mp4", banner.BannerUrl);
            Assert.Equal("https://play.example/ad-1", banner.StoreUrl);
            // A minLevelNumber of 4 is out of reach at last completed level 2, so this feature
            // gives nothing.
            Assert.Empty(await repository.GetCrossPromo("crosspromo_later_android"));
            // This key lacks the crosspromo prefix, and no banners come back for it.
            Assert.Empty(await repository.GetCrossPromo("unrelated_android"));
        }

        [Fact]
        public async Task CountryOutsideTheCampaign_OrAFailedLookup_GivesNoBanners()
        {
            InAppCampaignCondition.TargetCountries.Add("DE");
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(0, 0, 0, Entry(Application.identifier, "ad-1", 1, "Mine"))));

            // A country missing from TargetCountries and a lookup failing with 500 both end in an
            // empty list; each case uses a fresh repository, so no lookup result carries over.
            server.Set("/json/", "{\"country\":\"France\",\"countryCode\":\"FR\"}");
            Assert.Empty(await NewRepository().GetCrossPromo(PromoId.RECOMMENDATION_ID));

            server.Set("/json/", "unavailable", 500);
            Assert.Empty(await NewRepository().GetCrossPromo(PromoId.RECOMMENDATION_ID));
        }

        [Fact]
        public async Task OfflineConfig_IsReadFromTheDiskCopy_AndNoJsonGivesNoBanners()
        {
            // With no server copy and no disk copy yet, the result is empty.
            server.Set("/crosspromo.json", "", 404);
            Assert.Empty(await NewRepository().GetCrossPromo(PromoId.RECOMMENDATION_ID));

            // The successful fetch leaves a disk copy under persistentDataPath, and the non-ASCII
            // header checks that the text survives UTF-8 both ways.
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(0, 0, 0, Entry(Application.identifier, "ad-1", 1, "Für dich"))));
            Assert.Equal("Für dich", Assert.Single(await NewRepository().GetCrossPromo(PromoId.RECOMMENDATION_ID)).Header);

            // With the server failing, a fresh repository still returns the banner, so it comes
            // from that disk copy.
            server.Set("/crosspromo.json", "down", 500);
            var cached = Assert.Single(await NewRepository().GetCrossPromo(PromoId.RECOMMENDATION_ID));
            Assert.Equal(("ad-1", "Für dich"), (cached.Ad, cached.Header));

            // A valid but empty config is taken as current and gives no banners, without falling
            // back to the older disk copy.
            server.Set("/crosspromo.json", "{}");
            Assert.Empty(await NewRepository().GetCrossPromo(PromoId.RECOMMENDATION_ID));
        }

        [Fact]
        public async Task Model_PicksByWeight_NeverRepeatsInARow_AndKeepsTheLimits()
        {
            // Weights 0 and 1, repeat 2 and click limit 1.
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(0, 2, 1,
                Entry(Application.identifier, "ad-A", 0, "A"), Entry(Application.identifier, "ad-B", 1, "B"))));
            var repository = NewRepository();

            var (model, loaded) = await RequestBanner(repository);
            // The first pick is the only entry with a nonzero weight.
            Assert.Equal("ad-B", loaded[0].Ad);
            // NextBanner does not give the same ad twice in a row, so the weight-0 entry comes
            // next.
            model.NextBanner();
            Assert.Equal("ad-A", loaded[1].Ad);

            // With repeat 2, two impressions still allow showing and the third stops it.
            model.OnBannerImpression();
            model.OnBannerImpression();
            Assert.True(model.CanShowBanner);
            model.OnBannerImpression();
            Assert.False(model.CanShowBanner);

            // A new model over the same repository: click limit 1 lets showing go on after the
            // first click and ends it after the second.
            var (clicked, _) = await RequestBanner(repository);
            clicked.OnBannerClicked();
            Assert.True(clicked.CanShowBanner);
            clicked.OnBannerClicked();
            Assert.False(clicked.CanShowBanner);
        }

        [Fact]
        public async Task VideoError_DropsTheBanner_AndWithNoneLeftReportsNoBanner()
        {
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(0, 0, 0, Entry(Application.identifier, "ad-1", 1, "Mine"))));
            var (model, loaded) = await RequestBanner(NewRepository());
            var none = 0;
            // Counting starts here, so only the report caused by the error is seen.
            model.OnNoCrossPromo += () => none++;

            // The only banner is dropped; with none left, the model reports no banner once and
            // clears CurrentBanner.
            model.OnBannerError();

            Assert.Equal(1, none);
            Assert.Null(model.CurrentBanner);
        }

        [Fact]
        public void GetSegment_GivesTheVariantOfTheCurrentSegment()
        {
            var variants = new[] { new Segment("default"), new Segment("B") };

            // GetSegment returns the matching instance itself, and an unknown id gives null, not
            // the default variant.
            Assert.Same(variants[1], variants.GetSegment("B"));
            Assert.Null(variants.GetSegment("C"));
        }

        private class Segment : ISegmentable
        {
            public Segment(string id) { SegmentId = id; }
            public string SegmentId { get; }
        }

        [Fact]
        public async Task Cache_NamesTheFileByUrlAndETag_AndReplacesItWhenTheETagChanges()
        {
            var url = server.Url + "video/ad-1.mp4";
            // The cache is given this one URL to fetch; its file is checked under two ETags.
            UserController.Instance.CrossPromoManager = new Promos { CrossPromoList = new[] { new CrossPromoData { BannerUrl = url } } };
            server.Set("/video/ad-1.mp4", "first video", etag: "\"v1\"");

            var first = await CacheOnce(url);
            // The file name is the encoded URL plus ETag, with the quotes included.
            Assert.Equal(CacheNameConverter.Default.Encode(url, "\"v1\""), Path.GetFileName(first));
            Assert.Equal("first video", File.ReadAllText(first));

            // A weak ETag containing a dot and quotes must still give a new name that matches
            // Encode.
            server.Set("/video/ad-1.mp4", "second video", etag: "W/\"v.2\"");
            var second = await CacheOnce(url);

            Assert.Equal(CacheNameConverter.Default.Encode(url, "W/\"v.2\""), Path.GetFileName(second));
            Assert.Equal("second video", File.ReadAllText(second));
            // After the ETag changes, only the new file remains in the cache folder.
            Assert.Equal(new[] { second }, Directory.GetFiles(Path.GetDirectoryName(second)).Select(Path.GetFullPath));
        }

        /// <summary>
        /// Uses a fresh controller on each call and waits for the first update that names an
        /// existing file, skipping null or missing paths. It then checks that GetFromCache returns
        /// that same file. Full paths keep the comparison independent of how each path was written.
        /// </summary>
        private static async Task<string> CacheOnce(string url)
        {
            var controller = new CrossPromoCacheController();
            var updated = new TaskCompletionSource<string>();
            controller.OnCacheUpdated += path => { if (path != null && File.Exists(path)) updated.TrySetResult(Path.GetFullPath(path)); };
            await controller.InitAsync(new CrossPromoCachePrimer());
            var file = await updated.Task.WaitAsync(Timeout);
            Assert.Equal(file, Path.GetFullPath(controller.GetFromCache(url)));
            return file;
        }

        /// <summary>
        /// Builds a CrossPromoView by hand. The root is inactive while the component is added, so
        /// Unity holds back Awake and OnEnable until the private fields below are filled. The
        /// reflected names must match the view's private fields, or GetField returns null and
        /// SetValue throws.
        /// </summary>
        private static CrossPromoView NewView()
        {
            var root = new GameObject("crosspromo");
            root.SetActive(false);
            var view = root.AddComponent<CrossPromoView>();
            void Set(string field, object value) =>
                typeof(CrossPromoView).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, value);
            Set("_videoPlayer", root.AddComponent<VideoPlayer>());
            Set("_placement", "main");
            Set("_headerCopy", new GameObject("header").AddComponent<Text>());
            Set("_footerCopy", new GameObject("footer").AddComponent<Text>());
            Set("_ctaButtonCopy", new GameObject("cta").AddComponent<Text>());
            Set("_videoOutput", new GameObject("output").AddComponent<RawImage>());
            Set("_container", new GameObject("container"));
            root.SetActive(true);
            return view;
        }

        [Fact]
        public async Task BoundView_PlaysTheCachedVideo_CountsTheImpression_AndAClickOpensTheStore()
        {
            var recorder = new Recorder();
            // Events go both to the recorder and to the AppsFlyer tracker.
            CrossPromoAnalytics.Analytics = recorder;
            CrossPromoAnalytics.CrossPromoTracker = new AppsFlyerCrossPromoAnalytics();
            var url = server.Url + "video/ad-1.mp4";
            server.Set("/video/ad-1.mp4", "video", etag: "\"v1\"");
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(0, 0, 0, Entry(Application.identifier, "ad-1", 1, "Mine"))));
            UserController.Instance.CrossPromoManager = new Promos { CrossPromoList = new[] { new CrossPromoData { BannerUrl = url } } };
            // The video is cached before the model exists, so the model given this cache can hand
            // the view a local file.
            var cache = new CrossPromoCacheController();
            var cached = new TaskCompletionSource<bool>();
            cache.OnCacheUpdated += path => cached.TrySetResult(true);
            await cache.InitAsync(new CrossPromoCachePrimer());
            await cached.Task.WaitAsync(Timeout);

            var model = new CrossPromoModel(NewRepository(cache), stats, cache);
            model.Init();
            var view = NewView();
            new CrossPromoController(model).Bind(view);
            var loaded = new TaskCompletionSource<bool>();
            model.OnCrossPromoLoaded += _ => loaded.TrySetResult(true);
            model.OnBannerRequested();
            await loaded.Task.WaitAsync(Timeout);
            // Runs the engine loop for 0.1 seconds so the video player can prepare and the
            // impression can be counted.
            EngineLoop.Run(0.1f);

            // The banner's VideoUrl is the cached file, not the server URL.
            Assert.Equal(cache.GetFromCache(url), model.CurrentBanner.Value.VideoUrl);
            Assert.True(view.gameObject.activeSelf && view.IsReadyToPlay);
            Assert.Equal(CrossPromoConstants.CrossPromoImpression, Assert.Single(recorder.Events).Name);

            // A click is tracked after the impression and opens the entry's playStoreUrl.
            view.OnBannerClicked();

            Assert.Equal(CrossPromoConstants.CrossPromoClick, recorder.Events[1].Name);
            Assert.Equal("https://play.example/ad-1", Application.lastOpenedURL);

            // Hidden, the view loads its next banner into the same texture.
            var texture = view.GetComponent<VideoPlayer>().targetTexture;
            view.Hide();
            Assert.Same(texture, view.GetComponent<VideoPlayer>().targetTexture);
        }

        [Fact]
        public async Task BoundView_WithNoBanners_IsHiddenWithoutLooping()
        {
            // An empty config gives no banners.
            server.Set("/crosspromo.json", "{}");
            var model = new CrossPromoModel(NewRepository(), stats);
            model.Init();
            var view = NewView();
            new CrossPromoController(model).Bind(view);
            var none = 0;
            var reported = new TaskCompletionSource<bool>();
            model.OnNoCrossPromo += () => { none++; reported.TrySetResult(true); };

            model.OnBannerRequested();
            await reported.Task.WaitAsync(Timeout);

            // Exactly one report shows that the bound view does not keep requesting when nothing
            // is there, and the view is left hidden.
            Assert.Equal(1, none);
            Assert.False(view.gameObject.activeSelf);
        }

        [Fact]
        public async Task BoundView_OfBannersWithoutAnAdId_IsHiddenAndMovesOnWithoutLooping()
        {
            // Drops the ad_id key from an entry, while the header still names the ad.
            string NoAd(string ad) => Entry(Application.identifier, ad, 1, ad).Replace("\"ad_id\":\"" + ad + "\",", "");
            ServeConfig((PromoId.RECOMMENDATION_ID, Feature(0, 0, 0, NoAd("ad-1"), NoAd("ad-2"))));
            var (model, loaded) = await RequestBanner(NewRepository());
            var view = NewView();
            new CrossPromoController(model).Bind(view);

            // Hiding moves on to the next banner; both entries get loaded, the count stops at two
            // and the view stays hidden.
            view.Hide();

            Assert.Equal(2, loaded.Count);
            Assert.False(view.gameObject.activeSelf);
        }

        [Fact]
        public async Task Geolocation_ParsesCountryFromTheLookupServer()
        {
            // The lookup returns country and countryCode, and CountryCode is kept on the manager.
            server.Set("/json/", "{\"ip\":\"10.0.0.1\",\"country\":\"Germany\",\"countryCode\":\"DE\"}");
            var geolocation = new GeolocationManager();

            var geoData = await geolocation.GetIpGeoData().RequestGeoDataAsync();

            Assert.Equal(("Germany", "DE"), (geoData.Country, geolocation.CountryCode));
        }

        [Fact]
        public async Task Geolocation_FailedLookup_GivesNoData()
        {
            // A body that is not JSON counts as a failed lookup: it gives no data, yet the lookup
            // is still marked done.
            server.Set("/json/", "not json");
            var geolocation = new GeolocationManager();

            Assert.Null(await geolocation.GetGeoData());
            Assert.True(geolocation.GeoInitDone());
        }

        [Fact]
        public void Analytics_SendsTheBannerToTheGameAndToAppsFlyer()
        {
            var recorder = new Recorder();
            CrossPromoAnalytics.Analytics = recorder;
            CrossPromoAnalytics.CrossPromoTracker = new AppsFlyerCrossPromoAnalytics();
            var banner = new CrossPromoBanner("cmp-7", "ad-7", null, "H", "F", "PLAY", "v.mp4", "https://play.example/ad-7", 0, null, null, null)
                { PackageName = "com.promoted" };

            // The impression carries seven parameters, placement among them, and the same event
            // with the campaign id reaches the AppsFlyer log.
            new CrossPromoAnalytics(null).TrackImpression(banner, "main");

            var (name, parameters) = Assert.Single(recorder.Events);
            Assert.Equal(CrossPromoConstants.CrossPromoImpression, name);
            Assert.Equal(7, parameters.Count);
            Assert.Equal("main", parameters[CrossPromoConstants.Placement]);
            Assert.Contains(AppsFlyer.LoggedEvents, e => e.Name == CrossPromoConstants.CrossPromoImpression && e.Values.ContainsValue("cmp-7"));
        }
    }
}
