using System;
using System.Collections.Generic;
using Shop;
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : BaseScreen
{
    public static event Action OnOpenShop;

    public static event Action OnOpenBallShop;
    
    [SerializeField]
    private GameObject alertForMissionObject;
    
    [SerializeField]
    private ChallengeReward challengeReward;
    
    [SerializeField]
    private Button restoreButton;

    [SerializeField]
    private Button soundButton;

    [SerializeField]
    private Button shopButton;

    [SerializeField]
    private Button adsButton;

    [SerializeField]
    private Image adsNotificationImage;

    [SerializeField]
    private Button challengeButton;

    [SerializeField]
    private Image challengeNotificationImage;

    [SerializeField]
    private Sprite soundOffSprite;

    [SerializeField]
    private Button vibroButton;

    [SerializeField]
    private Button gdprButton;

    [SerializeField]
    private Button messageButton;

    [SerializeField]
    private Button settingsButton;

    [SerializeField]
    private Button missionsButton;
        
    [SerializeField]
    private Image soundImage;

    [SerializeField]
    private Sprite soundOnSprite;

    [SerializeField]
    private Image settingsImage;

    [SerializeField]
    private Sprite settingsInSprite;

    [SerializeField]
    private Sprite settingsOutSprite;

    [SerializeField]
    private Image vibroImage;

    [SerializeField]
    private Sprite vibroOnSprite;

    [SerializeField]
    private Sprite vibroOffSprite;

    [SerializeField]
    private GameObject NewAvailableForPurchase;

    [SerializeField]
    private List<SettingButton> settingButtons;

    [SerializeField]
    private Vector2 offset2;

    [SerializeField]
    private int minLevelsForStartChallenges;

    private Shop.IShop _shop;

    private bool inSettings;

    private bool isWaitAds;

    private bool isOfferTime;

    private List<SettingButton> settingButtonsTemp;

    private float animtime = 1f;

    private RectTransform rectTransform;

    private Vector3 endPosition;
    
    private void Awake()
    {      
        IAPManager.OnIAPPurchaseCompleted += IapManagerOnIapPurchaseCompleted;
        shopButton.onClick.AddListener(() => OnOpenShop?.Invoke());
        restoreButton.onClick.AddListener(() => IAPManager.Instance.RestorePurchases());
        adsButton.onClick.AddListener(() => Common.PopupManager.Instance.ShowNoAdsPopup());
        challengeButton.onClick.AddListener(() => Common.PopupManager.Instance.ShowChallengeWelcomePopup());
        // The highlight of balls the player can afford opens the ball shop.
        NewAvailableForPurchase.GetComponent<Button>()?.onClick.AddListener(() => OnOpenBallShop?.Invoke());
        soundButton.onClick.AddListener(() => SoundManger.Instance.IsSoundOn = !SoundManger.Instance.IsSoundOn);
        vibroButton.onClick.AddListener(() => Taptic.IsEnabled = !Taptic.IsEnabled);
        gdprButton.onClick.AddListener(() => Common.PopupManager.Instance.ShowGdpr());
        messageButton.onClick.AddListener(SendDeleteDataEmail);
        missionsButton.onClick.AddListener(() => Common.PopupManager.Instance.ShowMissions());
    }

    private void IapManagerOnIapPurchaseCompleted(IAPType type, bool success)
    {     
        UpdateMissionsAlert();
    }

    // Use this for initialization
    private void Start()
    {
        IShop shop = ShopManager.Inst.Find(ShopType.Balls);
        List<IShopItem> items = shop.Goods;

        if (Profile.Inst.WinsOvertimeChallenges.OverallWins >= 5)
        {
            challengeReward.Open();
        }

        challengeReward.OnClick += () =>
        {
            screenController.ShowScreen(ScreenType.Game, () =>
            {
                DailogManager.Inst.Show(DialogType.Menu);
            });
        };
        

        var difference = Time.time - Profile.Inst.ScreenStartTime;

        Analytics.PagesTimeLogEvent(GetType().ToString(), difference);

        Profile.Inst.ResetScreenStartTime();


        challengeReward.Setup();
    }

    public override void Show(object screenInfo = null)
    {
        base.Show(screenInfo);
        
        ShopManager.Inst.OnShowRoomUpdated += IShopOnShowRoomUpdated;

        UpdateAvailableItemsHighlight();
    }

    private void IShopOnShowRoomUpdated()
    {
        adsButton.gameObject.SetActive(!StatisticsManager.Instance.IsNoAds);

        UpdateAvailableItemsHighlight();
    }

    private void UpdateAvailableItemsHighlight()
    {
        var currentCoins = Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);
        var ballsAvailable = ShopManager.Inst.Find(ShopType.Balls).HaveAvailebleForPurchaseItems(currentCoins);

        NewAvailableForPurchase.SetActive(ballsAvailable);

        bool noAds = Profile.Inst.IAPData.NoAds;
        isOfferTime = Profile.Inst.IAPData.State == IAPState.Pressed
                      && (Profile.Inst.IAPData.Time > DateTime.Now);

        adsButton.gameObject.SetActive(!noAds && !isOfferTime);
        Sprite newSprite;
        if (isWaitAds)
        {
            newSprite = soundOffSprite;
        } else if (SoundManger.Instance.IsSoundOn)
        {
            newSprite = soundOnSprite;
        }
        else
        {
            newSprite = soundOffSprite;
        }  

        if (InputXlua.Inst == null)
        {
            Analytics.EmergencyLogEvent("Unreadable_InputXlua_Menu");
        }
        
        if (InputXlua.Inst?.coldchallenge == true)
        {
            var challengeProgress = Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.ChallengeProgress);
            var minLevelsForStartChallenges = this.minLevelsForStartChallenges;
            var difficulty = InputXlua.Inst.coldLevel;

            challengeButton.gameObject.SetActive
            (
                true
            );
        }
        if (InputXlua.Inst?.coldstage1 == true)
        {
            messageButton.gameObject.SetActive(true);
            CubeBodyPart messageBodyPart = messageButton.GetComponent<CubeBodyPart>();
            var color = Profile.Inst.GetColor(ShopType.SimpleColors);
            var gradientColor = Profile.Inst.GetColor(ShopType.GradientColors);
            CubeBodyPart.ChangeColor(messageBodyPart, color, gradientColor);
        }
        if (InputXlua.Inst?.coldstage2 == true)
            gdprButton.gameObject.SetActive(true);
    }

    public override void Hide(System.Action onComplete = null)
    {
        base.Hide(onComplete);
        ShopManager.Inst.OnShowRoomUpdated -= IShopOnShowRoomUpdated;
    }

    protected override void OnDestroy()
    {
        IAPManager.OnIAPPurchaseCompleted -= IapManagerOnIapPurchaseCompleted;
    }

    public static void SendDeleteDataEmail()
    {
        
        var content = "deleted all data from my iphone";

#if UNITY_ANDROID
        content = "deleted all data from my android";
#endif

        var SendEmail = false;

#if UNITY_EDITOR
        Debug.Log(content);
#endif

        DataCollector.OnGetUserIdAndSendEmail(content, SendEmail);
    }

    private void UpdateMissionsAlert()
    {
        alertForMissionObject.SetActive(Common.MissionManager.Instance != null && Common.MissionManager.Instance.IsAlertForMissionCompletedAvailable);
    }
}
