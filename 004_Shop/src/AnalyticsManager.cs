using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;
using Shop.CoolShop;
using Prinomex.Base;
#if PRINOMEX
using Firebase;
using Firebase.Analytics;
using Prinomex;

#endif

#if ONLY_APPSFLYER

using AppsFlyerSDK;

#endif

#if ONLY_APPMETRA
using AppMetricaErrorHandling;
#endif
#if ONLY_AMPLITUDE
using Amplitude;
#endif
#if ONLY_FBTRACK
using Facebook.Unity;
#endif

public partial class AnalyticsManager : MonoBehaviour, IAnalytics
{
    private static AnalyticsManager instance;

    private const string APPSFLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
    private const string APP_METRICA_API_KEY = "YOUR_APPMETRICA_API_KEY";

    private string amplitudeApiKeyiOS = "YOUR_AMPLITUDE_IOS_API_KEY";
    private string amplitudeApiKeyAndroid = "YOUR_AMPLITUDE_ANDROID_API_KEY";
    private const string AppId = "YOUR_APP_ID";
    private const string AppSecret = "YOUR_APP_SECRET";


    public static string advertisingId;
    public static string countryCode;
    private static string country;
    public static string deviceModel;
    public static string osVersion;
    public static string appVersion;
    public static event Action<string> OnGetCountryCode;


    private static string character;
    private static string ball;
    private static int levelNumber;
    private static int challengeLevelNumber;

    private static int sessionId;


    private static float coins;

    private static float secsInGame;

    private static string openDay;

    private static long openTimestap;
    private static long eventTimestap;

    private static List<Dictionary<string, object>> tmpFbParametrs;
    private static List<string> tmpFbMessages;
    private static List<TempEvent> tempFirebaseEvents;
    private static List<TempEvent> tempAppmetricaEvents;

    private static bool isFirebaseInitialized;
    private static bool isAppmetricaInitialized;
    [SerializeField] private CoolShopGoods coolShopGoods;
    public bool isNeedLogInConsole = false;

    private bool canGetId;

    public static AnalyticsManager Instance => instance;

    public string CountryCode => country + "-" + AnalyticsManager.countryCode;

    private void Awake()
    {
        instance = this;

        levelNumber = StateController.MaxLevel;
        GetStandardParameters();
    }

    private void Start()
    {
        Init();
    }

    private void GetStandardParameters()
    {
        if (PlayerPrefs.HasKey("country"))
        {
            country = PlayerPrefs.GetString("country");
        }

        coins = Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);

        deviceModel = SystemInfo.deviceModel.ToLower();
        osVersion = (Application.platform == RuntimePlatform.Android ? "And_" : "Ios_") + SystemInfo.operatingSystem.ToLower();

        if (tempFirebaseEvents == null)
        {
            tempFirebaseEvents = new List<TempEvent>();
        }

        if (tempAppmetricaEvents == null)
        {
            tempAppmetricaEvents = new List<TempEvent>();
        }
    }

    private IEnumerator CoGetCountry()
    {
        // The setting ANALYTICS_COUNTRY_URL points the lookup at another server (e.g. a local one).
        using UnityWebRequest webRequest = UnityWebRequest.Get(Environment.GetEnvironmentVariable("ANALYTICS_COUNTRY_URL") ?? "https://freegeoip.app/json/");
        yield return webRequest.SendWebRequest();
        if (webRequest.result == UnityWebRequest.Result.Success)
        {
            var json = webRequest.downloadHandler.text;

            CountryInfo countryInfo;
            countryInfo = JsonUtility.FromJson<CountryInfo>(json);
            if (countryInfo != null)
            {
                country = countryInfo.country_code;
                countryCode = countryInfo.country_code;

                PlayerPrefs.SetString("country", country);

                OnGetCountryCode?.Invoke(CountryCode);
            }
        }

    }


    public void Init()
    {
        StartCoroutine(CoGetCountry());

#if ONLY_FBTRACK
        InitFacebook();
#endif
#if ONLY_APPSFLYER
        InitAppsflyer();
#endif

#if ONLY_AMPLITUDE
        InitAmplitude();
#endif

#if ONLY_APPMETRA
        InitAppMetrica();
#endif

#if PRINOMEX || ONLY_APPMETRA
        InitFirebase();
#endif
    }

    /// <summary>
    /// Sends the event with its parameters to Firebase Analytics; numbers stay numbers.
    /// </summary>
    public void Track(string eventName, Dictionary<string, object> parameters = null)
    {
        var firebaseParameters = new List<Firebase.Analytics.Parameter>();

        foreach (var parameter in CustomParametersByDictionary(parameters))
        {
            firebaseParameters.Add(parameter.doubleValue != null
                ? new Firebase.Analytics.Parameter(parameter.key, parameter.doubleValue.Value)
                : new Firebase.Analytics.Parameter(parameter.key, parameter.stringValue ?? string.Empty));
        }

        Firebase.Analytics.FirebaseAnalytics.LogEvent(eventName, firebaseParameters.ToArray());
    }

    public void OnResourceSpent(Profile.CurrencyType currencyType, int amount, string itemType, string itemCategory, string itemId)
    {
        LogEvent("resource_spent", new List<CustomParameter>
        {
            new CustomParameter("currency", currencyType.ToString()),
            new CustomParameter("amount", amount),
            new CustomParameter("item_type", itemType),
            new CustomParameter("item_category", itemCategory),
            new CustomParameter("item_id", itemId),
        });
    }

    private List<CustomParameter> CustomParametersByDictionary(Dictionary<string, object> parameters)
    {
        List<CustomParameter> customParameters = new List<CustomParameter>();

        if (parameters != null)
        {
            foreach (var item in parameters)
            {
                customParameters.Add(new CustomParameter(item.Key, item.Value));
            }
        }

        return customParameters;
    }



    public void OnApplicationPause(bool pauseStatus)
    {

    }

    private void OnDestroy()
    {

    }

    private void Update()
    {

    }

    private void InitFirebase()
    {
#if PRINOMEX
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                FirebaseApp app = FirebaseApp.DefaultInstance;

                isFirebaseInitialized = true;

                foreach (var item in tempFirebaseEvents)
                {
                    if (item.param == null || item.param.Count == 0)
                    {
                        FirebaseAnalytics.LogEvent(item.name);
                    }
                    else
                    {
                        FirebaseAnalytics.LogEvent(item.name, item.param.ToArray());
                    }
                }

                tempFirebaseEvents.Clear();
                tempFirebaseEvents = null;
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
#endif
    }

    private void InitAppMetrica()
    {


#if ONLY_APPMETRA


        AppMetrica.WillInstanceActivateWithConfigDelegate del = InstanceOnActivation;
        AppMetrica.WillInstanceActivateWithConfiguration(del);

#endif
    }

    private void InitAmplitude()
    {
#if ONLY_AMPLITUDE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            Amplitude.Instance.init(amplitudeApiKeyiOS);
        else if (Application.platform == RuntimePlatform.Android)
            Amplitude.Instance.init(amplitudeApiKeyAndroid);
#endif
    }

    private void InstanceOnActivation(YandexAppMetricaConfig config)
    {
#if ONLY_APPMETRA
        DontDestroyOnLoad(AppMetrica.CreateInstanceWithConfiguration(APP_METRICA_API_KEY, config).Activate());
#endif
    }

    private void InitAppsflyer()
    {
#if ONLY_APPSFLYER
        AppsFlyer.setAppsFlyerKey(APPSFLYER_DEV_KEY);

        AppsFlyer.initSDK(APPSFLYER_DEV_KEY, "YOUR_APPLE_APP_ID");

        AppsFlyer.startSDK();
#endif
    }
    static void AddStandartParameters(List<CustomParameter> parameters = null, bool isCustomSecInGame = false)
    {

    }

    public static void LogEvent(string message, List<CustomParameter> parameters = null, bool isCustomSecInGame = false, bool isNeedStandartParameters = true)
    {
        message = message.ToLower();

        AddStandartParameters(parameters, isCustomSecInGame);

        Dictionary<string, object> dictionary = null;


        if (dictionary == null) dictionary = new Dictionary<string, object>();

        if (parameters != null)
        {
            parameters.ForEach(s =>
            {
                dictionary.Add(s.name, s.value);
            });
        }


        parameters = null;

        if (instance.isNeedLogInConsole)
        {
            if (dictionary == null || (!isNeedStandartParameters && dictionary.Count == 0))
            {
                Debug.LogFormat("<color=yellow>message:{0}</color>", message);
            }
            else
            {
                Debug.LogFormat("<color=blue>message:{0}; parameters:{1};</color>", message, string.Join(";", dictionary));
            }
        }

        Instance.Track(message, dictionary);

        dictionary.Clear();
        dictionary = null;
    }
}
