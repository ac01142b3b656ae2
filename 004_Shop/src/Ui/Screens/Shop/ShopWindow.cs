/*
 * Runs the shop screen, which has two tabs: hero skins and ball skins. Awake gets the shop and the
 * profile from the service locator, creates the skin preview drawer and wires the purchase
 * buttons. Show picks the tab and restores the worn skin, jumps the pager to that skin's category
 * page, builds or refills the category panels, and plays the reveal animation. The isHumanShop
 * flag decides which item list, which worn-skin field and which category list every step reads.
 * The selected item is the one whose list element reports an active view, and the unlock handlers
 * act on that item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using Profile;
using Shop;
using Shop.CoolShop;
using Shop.Impl;
using UnityEngine;
using UnityEngine.UI;
using Localize = I2.Loc.Localize;

namespace Ui.Screens.Shop
{
    public partial class ShopWindow : BaseScreen
    {
        /// <summary>
        /// SetChallengeText picks this plural form for counts above one and the singular form below
        /// for every other count.
        /// </summary>
        private const string COMPLETE_N_CHALLENGES_LOCALIZE_TEXT = "Complete {0} challenges";
        private const string COMPLETE_N_CHALLENGE_LOCALIZE_TEXT = "Complete {0} challenge";
        private const string REVEAL_ANIMATION_ID = "reveal_store_id";
        /// <summary>
        /// Tweens tagged with this id are killed by StopBuysCoinsBounceAnimation.
        /// </summary>
        private const string BUY_COINS_BOUNCE_ANIMATION_ID = "buy_coins_bounce_id";
        /// <summary>
        /// PlayerPrefs key for the category guide flag; 1 lets the guide show, and 0 or an absent
        /// key blocks it.
        /// </summary>
        private const string SHOULD_SHOW_CATEGORY_GUID = "should_show_category_guid";
        /// <summary>
        /// Filled with StatisticsManager's days-in-game count in InitializeContent.
        /// </summary>
        private const string PLAY_DAYS_LOCALIZE_TEXT = "PLAY DAYS: {0}";

        /// <summary>
        /// Static event raised after cloud movement stops; any subscriber hears the back click from
        /// any instance of this window.
        /// </summary>
        public static Action OnBackClicked;
        
        [SerializeField]
        private Transform openEffectTransform;
        [SerializeField]
        private EffectHandler openEffect;
        [SerializeField]
        private ChallengeReward challengeReward;
        [SerializeField]
        private ChooseShopButton humanShopButton;
        [SerializeField]
        private ChooseShopButton ballShopButton;
        [SerializeField]
        private List<CoolShopCategory> categoryPriority;
        [SerializeField]
        private ShopPanel shopPanelPrefab;
        [SerializeField]
        private Transform shopPanelParentTransform;
        [SerializeField]
        private Button BuyCoins;
        [SerializeField]
        private Button CoinsUnlockSkin;
        [SerializeField]
        private Button AdUnlockSkin;
        [SerializeField]
        private Button FollowInstagramUnlockButton;
        [SerializeField]
        private KeysView KeysUnlockSkin;
        [SerializeField]
        private Text CompleteNChallengeText;
        [SerializeField]
        private Text PlayNDaysText;
        [SerializeField]
        private DailyReward reward;
        [SerializeField]
        private GameObject CategoryGuide;
        [SerializeField]
        private SkinWindowDrawer _skinWindowDrawerPrefab;
        [SerializeField]
        private SwipeControllerV _pager;
        [SerializeField] 
        private Localize CategoryLabel;
        [SerializeField] 
        private Image CategoryImage;
        /// <summary>
        /// Indexed directly by the pager page number in UpdateCategoryUi, so it needs at least as
        /// many entries as the longest tab category list.
        /// </summary>
        [SerializeField]
        private List<Color>CategoryColor;
        [SerializeField] 
        private AnimationCurve RevealAnimationCurve;
        [SerializeField] 
        private AnimationCurve DisappearAnimationCurve;
        /// <summary>
        /// Supplies the divider for the off-screen start height and the duration shared by the
        /// reveal and hide tweens.
        /// </summary>
        [SerializeField] 
        private AnimationInfo animationInfo;
        [Header("Button colors")]
        [SerializeField]
        private Color enabledButtonColor;
        [SerializeField]
        private Color disabledButtonColor;
        [SerializeField]
        private Transform ShopInventoryView;
        [Header("Shop Settings")]
        [SerializeField]
        private CoolShopSettings coolShopSettings;
        [Header("Animation positions")]
        [SerializeField]
        private Transform centerTransform;
        [Header("Animation positions")]
        [Range(0.2f,1f)]
        [SerializeField]
        private float AnimationDuarion = 0.7f;
        
        private IShop _shop;
        private IUserProfileModel _userProfileModel;
        private IShopItem _selectedSkin;
        private IShopItem _currentSkin;
        /// <summary>
        /// Captured in Awake, before any bounce, so StopBuysCoinsBounceAnimation can put the button
        /// back.
        /// </summary>
        private int _selectedPage;
        private SkinWindowDrawer _skinWindowDrawer;
        private Vector3 beginBuyCoinsButtonLocalPosition;
        /// <summary>
        /// The guide shows only when all three hold: the flag is 1, the swipe tutorial status is
        /// absent or not 3, and the current tab has more than two items. The setter writes 1 or 0.
        /// </summary>
        private bool IsCategoryGuidAvailable
        {
            get
            {
                bool swipeTutorialUnfinished = !PlayerPrefs.HasKey("GameTutorials_CategorySwipe_Status") || PlayerPrefs.GetInt("GameTutorials_CategorySwipe_Status") != 3;
                return PlayerPrefs.GetInt(SHOULD_SHOW_CATEGORY_GUID, 0) == 1 && swipeTutorialUnfinished && ShopItems.Count > 2;
            }
            set
            {
                PlayerPrefs.SetInt(SHOULD_SHOW_CATEGORY_GUID, value ? 1 : 0);
            }
        }
        /// <summary>
        /// The Heroes tab gives the human skins, the Balls tab the ball skins. The list is re-read
        /// on every access, so it follows tab changes.
        /// </summary>
        private List<IShopItem> ShopItems => isHumanShop ? _shop.HumanSkinView : _shop.BallSkinView;
        /// <summary>
        /// One panel per priority category, created on the first Show and destroyed in OnDestroy;
        /// null until then, which OnShowRoomUpdated checks.
        /// </summary>
        private List<ShopPanel> allShopPanels;
        /// <summary>
        /// Built lazily by GetSkinViews and never cleared, so each panel's layouts are read only
        /// once.
        /// </summary>
        private Dictionary<CoolShopCategory, List<ShopListElement>> allElementsByCategoryType;

        private string SkinId
        {
            // Each read follows the current tab, so Awake and Show must settle isHumanShop before
            // using it.
            get => isHumanShop ? _userProfileModel.CurrentSkinId : _userProfileModel.CurrentBallSkinId;
            // The Heroes tab sets the worn hero, the Balls tab the worn ball.
            set
            {
                switch (isHumanShop ? 0 : 1)
                {
                    case 0:
                        _userProfileModel.CurrentSkinId = value;
                        break;

                    case 1:
                        _userProfileModel.CurrentBallSkinId = value;
                        break;

                    default:
                        Debug.LogError($"current page is not correct");
                        break;
                }
            }
        }

        /// <summary>
        /// Starts on the heroes tab; only OnChooseButtonClicked changes it.
        /// </summary>
        private bool isHumanShop = true;

        public void OnBackButtonClicked()
        {
            CloudMovementService.Stop();
            OnBackClicked?.Invoke();
        }

        private void Awake()
        {
            _shop = ServiceLocator.Get<IShop>();
            _userProfileModel = ServiceLocator.Get<IUserProfileModel>();
            // The drawer is a sibling under this window's parent, not a child of the window, so
            // the window's scale and move tweens leave it alone.
            _skinWindowDrawer = Instantiate(_skinWindowDrawerPrefab, transform.parent, false);
            // This needs _shop and _userProfileModel set first, because SkinId reads the profile.
            _currentSkin = _shop.GetSkin(SkinId);
            _skinWindowDrawer.Initialize(_currentSkin);
            // The pager pages through the categories of the Heroes tab, the tab shown first.
            _pager.Initialize(coolShopSettings.FilteredHumanCategories.Count);

            // Both subscriptions are removed in OnDestroy.
            CoolShopGoods.KeysAmountUpdated += CheckRandomButtonOnAvailable;
            _shop.OnShowRoomUpdated += OnShowRoomUpdated;
            beginBuyCoinsButtonLocalPosition = BuyCoins.transform.localPosition;
            BuyCoins.onClick.AddListener(OnBuyCoinsClicked);
            CoinsUnlockSkin.onClick.AddListener(OnBuyForCoins);
            AdUnlockSkin.onClick.AddListener(OnBuyForAds);
            FollowInstagramUnlockButton.onClick.AddListener(OnBuyForInstagram);

            // On one specific application version the guide flag is cleared at every Awake, so the
            // guide stays hidden there.
            if (Application.version == "3.1.1")
            {
                IsCategoryGuidAvailable = false;
            }
        }

        /// <summary>
        /// Undoes the two Awake subscriptions and destroys the panels. Panels whose objects are
        /// already destroyed compare equal to null in Unity and are skipped.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            CoolShopGoods.KeysAmountUpdated -= CheckRandomButtonOnAvailable;
            _shop.OnShowRoomUpdated -= OnShowRoomUpdated;
            if (allShopPanels != null && allShopPanels.Count > 0)
            {
                for (int i = 0; i < allShopPanels.Count; i++)
                {
                    if (allShopPanels[i] != null)
                    {
                        Destroy(allShopPanels[i].gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Returns with the buttons unchanged when nothing is selected or the item has no good. The
        /// ad and Instagram buttons need isAvailable, an available main info, and an info of their
        /// own unlock type. The coins and keys buttons need only the main info. The drawer then
        /// realigns its buttons.
        /// </summary>
        private void ShowRewardedButtons(bool isAvailable)
        {
            var currentSkin = SelectedSkinItem();
            if (currentSkin == null)
                return;

            var coolShopGood = GetGoodByItem(currentSkin);

            if (coolShopGood == null)
                return;
            
            var goodInfo = coolShopGood.GoodInfo;
            
            var coolGoodInfoAd = coolShopGood.GoodInfoList
                .FirstOrDefault(c => c.UnlockType == UnlockType.AdsWatching);
            
            var coolGoodInfoInst = coolShopGood.GoodInfoList
                .FirstOrDefault(c => c.UnlockType == UnlockType.InstagramFollowing);
                
            AdUnlockSkin.gameObject.SetActive(isAvailable && goodInfo != null && coolGoodInfoAd != null && goodInfo.IsAvailable );
            CoinsUnlockSkin.gameObject.SetActive(goodInfo != null);
            KeysUnlockSkin.gameObject.SetActive(goodInfo != null);
            FollowInstagramUnlockButton.gameObject.SetActive(isAvailable && goodInfo !=null && coolGoodInfoInst != null && goodInfo.IsAvailable);
            _skinWindowDrawer.CheckButtonsPosition();
        }

        /// <summary>
        /// The window first jumps below the screen: with Screen.height 1920 and a divider of 4, y
        /// becomes -480. It rises to the center's y over the duration, and a second move, inserted
        /// at that duration, returns it to its old y.
        /// </summary>
        private void ShowAnimation()
        {
            var animationSequence = DOTween.Sequence();
            animationSequence.Append(transform.DOScale(animationSequence.Duration(), AnimationDuarion));
            
            var tr = GetComponent<RectTransform>();
            var position = tr.position;
            float bottomOffset = animationInfo.bottomBarOffsetDivider;
            var oldPos = position;
            position.y =  -Screen.height / bottomOffset;
            tr.position = position;
            float focusY = centerTransform.position.y;
            
            animationSequence.Join(tr.DOMoveY(focusY, animationInfo.animationDuration).SetEase(RevealAnimationCurve));
            animationSequence.Insert(animationInfo.animationDuration, tr.DOMoveY(oldPos.y, animationInfo.animationDuration).SetEase(DisappearAnimationCurve));
            
            
            // A separate sequence scales to 1 over twice the animation duration and then offers
            // the category guide, so the guide appears after the reveal.
            var animations = DOTween.Sequence();
            animations.Append(transform.DOScale(1f, animationInfo.animationDuration + animationInfo.animationDuration).SetEase(RevealAnimationCurve))
                .OnComplete(ShowCategoryGuide);
        }

        private void ShowCategoryGuide()
        {
            if (!IsCategoryGuidAvailable)
                return;
            
            CategoryGuide.SetActive(true);
        }

        /// <summary>
        /// Subscribed to swipes during Show. The first swipe while the guide is visible hides it
        /// and clears the stored flag, so the guide never returns.
        /// </summary>
        private void HideCategoryGuide()
        {
            if (CategoryGuide.activeInHierarchy)
            {
                CategoryGuide.SetActive(!CategoryGuide.activeInHierarchy);
                IsCategoryGuidAvailable = false;
            }
        }

        /// <summary>
        /// With a duration of 0.5, the drop runs from 0.05 to 0.55 s and the shrink to 0.2 scale
        /// from 0.5 to 1.0 s. onComplete fires when the sequence ends, here at 1.0 s.
        /// </summary>
        private void HideAnimation(Action onComplete)
        {
            var tr = GetComponent<RectTransform>();

            float bottomOffset = animationInfo.bottomBarOffsetDivider;

            float lowDisplaceY = -Screen.height / bottomOffset;
            
            DOTween.Sequence()
                .Insert(animationInfo.animationDuration / 10, tr.DOMoveY(lowDisplaceY, animationInfo.animationDuration).SetEase(Ease.InSine))
                .Insert(animationInfo.animationDuration, transform.DOScale(0.2f, animationInfo.animationDuration).SetEase(RevealAnimationCurve))
                .OnComplete(()=>
                    onComplete?.Invoke());
        }

        /// <summary>
        /// Order matters: the tab is settled first so SkinId reads the right profile field. The
        /// pager jumps before InitializeContent, because the category UI reads the current page.
        /// </summary>
        public override void Show(object screenInfo = null)
        {
            base.Show(screenInfo);
            // The ball shop opens on the Balls tab; the shop otherwise on the tab shown last.
            if (screenInfo is ShopWindowInfo shopWindowInfo)
                OnChooseButtonClicked(shopWindowInfo.isHumanShop);
            
            _currentSkin = _shop.GetSkin(SkinId);
            _skinWindowDrawer.Initialize(_currentSkin);
            _pager.JumpToPage(PageNumberByItem(_currentSkin));
            InitializeContent();
            SelectSkin(_currentSkin, false);
            
            ShowAnimation();

            SwipeControllerV.SwipeCallback += HideCategoryGuide;
            AudioManager.Instance.PlayMainScreenMusic();
            StopBuysCoinsBounceAnimation();
            
            // With no loaded configuration the keys button stays hidden.
            var isDropKeys = ServiceLocator.Get<GameplayConfigurationsLoader>().Configurations
                ?.IsKeysDroppingAvailable ?? false;
            
            KeysUnlockSkin.gameObject.SetActive(isDropKeys);
            CheckRandomButtonOnAvailable();
        }

        public override void Hide(Action onComplete = null)
        {
            HideAnimation(()=>
            {
                onComplete?.Invoke();
                base.Hide(onComplete);
            });

            // Unsubscribed at once, while the hide animation is still running.
            SwipeControllerV.SwipeCallback -= HideCategoryGuide;
        }

        /// <summary>
        /// Each handler is removed and then added again, so repeated Show calls leave exactly one
        /// subscription per event.
        /// </summary>
        private void InitializeContent()
        {
            _pager.OnPageChanged -= SwipeControllerVOnPageChanged;
            _pager.OnPageChanged += SwipeControllerVOnPageChanged;
            UpdateCategoryUi();
            // The panels are made on the first showing; later showings refill the same ones.
            if (allShopPanels == null)
                CreatePanels();
            FillContentList();
            
            CheckRandomButtonOnAvailable();

            _userProfileModel.OnWalletUpdated -= OnWalletUpdate;
            _userProfileModel.OnWalletUpdated += OnWalletUpdate;

            PlayNDaysText.text = string.Format(PLAY_DAYS_LOCALIZE_TEXT, StatisticsManager.Instance.DaysInGame);
            SetChallengeText(challengeReward.UnlockedChallengeCount);
            
            humanShopButton.OnSelectCallback -= OnChooseButtonClicked;
            humanShopButton.OnSelectCallback += OnChooseButtonClicked;
            ballShopButton.OnSelectCallback -= OnChooseButtonClicked;
            ballShopButton.OnSelectCallback += OnChooseButtonClicked;
            
            UpdateButtons();
        }

        /// <summary>
        /// Panels follow the order of PriorityCategories, one per entry.
        /// </summary>
        private void CreatePanels()
        {
            allShopPanels = new List<ShopPanel>();

            for (int i = 0; i < coolShopSettings.PriorityCategories.Count; i++)
            {
                CreateShopPanel(coolShopSettings.PriorityCategories[i]);
            }
        }

        /// <summary>
        /// The panel is spawned at the parent's world position, then parented. Its local x is
        /// zeroed and its local y and rotation are copied from the prefab, so every panel lines up
        /// the same way.
        /// </summary>
        private ShopPanel CreateShopPanel(CoolShopCategory category)
        {
            ShopPanel panel = Instantiate(shopPanelPrefab, shopPanelParentTransform.position, Quaternion.identity);
            //for local position
            panel.transform.SetParent(shopPanelParentTransform);
            panel.transform.localPosition = new Vector2(0,shopPanelPrefab.transform.localPosition.y);
            panel.transform.localRotation = shopPanelPrefab.transform.localRotation;
            
            // The category must be set before Init and before the panel goes into the list that
            // GetSkinViews searches.
            panel.CoolShopCategory = category;
            panel.Init();
            allShopPanels.Add(panel);
            return panel;
        }

        private void StopBuysCoinsBounceAnimation()
        {
            BuyCoins.transform.localPosition = beginBuyCoinsButtonLocalPosition;
            DOTween.Kill(BUY_COINS_BOUNCE_ANIMATION_ID);
        }
        
        /// <summary>
        /// A swipe may change the selection before the category label, buttons and tab button
        /// refresh. The buy-coins button shows only on the heroes tab.
        /// </summary>
        private void SwipeControllerVOnPageChanged(int page)
        {
            // The page is a category of the shown tab; the tab itself changes only by its buttons.
            SelectCurrentCategory();
            UpdateCategoryUi();
            UpdateButtons();
            
            BuyCoins.gameObject.SetActive(isHumanShop);
            CheckShopButtons();
        }

        private void OnWalletUpdate(Profile.ICurrency currency, float difference)
        {
        }

        /// <summary>
        /// Refills the panels only after the first Show has created them. It then re-activates the
        /// drawer with the skin worn for the current tab.
        /// </summary>
        private void OnShowRoomUpdated()
        {
            var skin = _shop.GetSkin(SkinId);
            if (allShopPanels != null)
                FillContentList();
            _skinWindowDrawer.gameObject.SetActive(true);
            _skinWindowDrawer.Initialize(skin);
        }

        private void ShopListElementOnSelectSkin(IShopItem skin)
        {
            SelectSkin(skin, true);
        }

        /// <summary>
        /// The drawer previews any skin. The profile's worn id changes only for unlocked skins, and
        /// the buttons refresh after that.
        /// </summary>
        private void SelectSkin(IShopItem skin, bool isNewBuy)
        {
            _selectedSkin = skin;

            OnUnlockCancelClicked();

            _skinWindowDrawer.Initialize(skin);
            // A locked skin is only previewed; the worn skin is one the player owns.
            if (!skin.IsLocked)
                SkinId = skin.Id;
            UpdateButtons();
        }

        /// <summary>
        /// Unlike SelectSkin, this writes the worn id even for locked skins and rebinds the skin's
        /// list element.
        /// </summary>
        private void SelectCategory(IShopItem skin)
        {
            _skinWindowDrawer.Initialize(skin);

            if (isHumanShop)
                _userProfileModel.CurrentSkinId = skin.Id;
            else
                _userProfileModel.CurrentBallSkinId = skin.Id;

            BindShopElementEvents(skin.ShopListElement);
            OnUnlockCancelClicked();

            UpdateButtons();
        }

        /// <summary>
        /// Works on the item whose element view is active; with none it does nothing. The selected
        /// element is unbound, so it stops sending events here until a refill or SelectCategory
        /// binds it again.
        /// </summary>
        private void UpdateButtons()
        {
            ShopListElement shopElement;
            var selectedSkin = SelectedSkinItem();

            if(selectedSkin == null)
                return;

            shopElement = selectedSkin.ShopListElement;
            
            UnbindShopElementEvents(shopElement);
            _userProfileModel.TryAddShopItem(selectedSkin);

            if (!shopElement.IsViewActive)
                shopElement.SelectButton.interactable = false;

            shopElement.CheckSelectButtonState();
        }

        /// <summary>
        /// For each layout the list holds the cached basic element and then ElementCount elements:
        /// layouts of 3 and 2 give 1+3+1+2 = 7. The result is cached per category. Needs
        /// allShopPanels created first, and logs and returns null when no panel has the category.
        /// </summary>
        private List<ShopListElement> GetSkinViews(CoolShopCategory category)
        {
            if (allElementsByCategoryType == null)
            {
                allElementsByCategoryType = new Dictionary<CoolShopCategory, List<ShopListElement>>();
            }

            if (allElementsByCategoryType.ContainsKey(category))
            {
                return allElementsByCategoryType[category];
            }
                
            ShopPanel panel = allShopPanels.Find(x => x.CoolShopCategory == category);
            if (panel == null)
            {
                Debug.LogError($"{category} is absent, add missing category to the Shop panel");
                return null;
            }
            var content = panel.Layouts;
            var elements = new List<ShopListElement>();
            
            for (int i = 0; i < content.Length; i++)
            {
                elements.Add(content[i].CachedBasicElement);
                for (int j = 0; j < content[i].ElementCount; j++)
                {
                    elements.Add(content[i].ShopListElements[j]);
                }
            }

            allElementsByCategoryType[category] = elements;

            return allElementsByCategoryType[category];
        }
        
        /// <summary>
        /// Keeps ShopItems order. ShopItems is re-read on each access, so the filter always uses
        /// the current tab's list.
        /// </summary>
        private List<IShopItem> GetCategorySkins(CoolShopCategory category)
        {
            List<IShopItem> skins = new List<IShopItem>();
            for (int i = 0; i < ShopItems.Count; i++)
            {
                if (ShopItems[i].Category == category)
                {
                    skins.Add(ShopItems[i]);
                }
            }

            return skins;
        }

        /// <summary>
        /// Every priority category is refilled with the current tab's items; a category with no
        /// items in this tab leaves its elements untouched.
        /// </summary>
        private void FillContentList()
        {
            for (int i = 0; i < coolShopSettings.PriorityCategories.Count; i++)
            {
                var category = coolShopSettings.PriorityCategories[i];
                var view = GetSkinViews(category);

                FillContentList(view, GetCategorySkins(category));
            }
        }
        
        private int PageNumberByItem(IShopItem shopItem)
        {
            // The page of the item's category in the tab's list [Home, A, B]: category B gives page
            // 2. An absent category gives the Home page, 0.
            var tabCategories = isHumanShop
                ? coolShopSettings.FilteredHumanCategories
                : coolShopSettings.FilteredBallCategories;
            return Mathf.Max(0, tabCategories.FindIndex(c => c == shopItem.Category));
        }

        /// <summary>
        /// Page 0 is Home and never changes the selection. On another page, if the worn skin is
        /// from a different category, the first item of the page's category is selected: on page 2
        /// (category B) with a worn A skin, the first B item. A locked first item is only
        /// previewed.
        /// </summary>
        private void SelectCurrentCategory()
        {
            var currentPage = _pager.CurrentPage;
            var tabCategories = isHumanShop
                ? coolShopSettings.FilteredHumanCategories
                : coolShopSettings.FilteredBallCategories;
            var skin = _shop.GetSkin(SkinId);
            
            if (currentPage > 0 && tabCategories[currentPage] != skin.Category)
            {
                // GetCategorySkins never returns null, so a null here means the category has no
                // items in this tab.
                skin = GetCategorySkins(tabCategories[currentPage])?.FirstOrDefault();

                if (skin == null)
                {
                    Debug.LogError($"{_pager.CurrentPage} category have no selected items");
                    return;
                }

                SelectSkin(skin, false);
            }
        }

        /// <summary>
        /// When the page equals Home's category number, the label and icon are hidden. Any other
        /// page shows its category's term, its icon, and the color at the same index.
        /// </summary>
        private void UpdateCategoryUi()
        {
            int currentPage = _pager.CurrentPage;
            var tabCategories = isHumanShop
                ? coolShopSettings.FilteredHumanCategories
                : coolShopSettings.FilteredBallCategories;
            if (currentPage == CoolShopCategory.Home.GetCategoryNumber())
            {
                CategoryLabel.gameObject.SetActive(false);
                CategoryImage.gameObject.SetActive(false);
            }
            else
            {
                var category = tabCategories[currentPage];
                CategoryLabel.SetTerm(category.GetLocalization());
                CategoryLabel.gameObject.SetActive(true);
                CategoryImage.sprite = category.GetIcon();
                CategoryImage.gameObject.SetActive(true);
                CategoryImage.color = CategoryColor[currentPage];
            }
        }

        /// <summary>
        /// Item i goes to element i. With 5 items and 4 elements the fifth item is not shown, and
        /// elements past the item count keep their old content. Handlers are unbound before
        /// binding, so refills never stack them. With no matching good the state is Undefined.
        /// </summary>
        private void FillContentList(List<ShopListElement> view, List<IShopItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];

                if (i < view.Count)
                {
                    var element = view[i];
                    element.Initialize(item);
                    UnbindShopElementEvents(element);
                    BindShopElementEvents(element);
                    element.ChangeGoodsState(GetGoodByItem(item)?.GoodInfo.State ?? GoodState.Undefined);
                }
            }
        }

        private void BindShopElementEvents(ShopListElement shopView)
        {
            shopView.OnSelectSkin += ShopListElementOnSelectSkin;
            shopView.OnUnlockClicked += OnUnlockClicked;
            shopView.OnBuyForAdsClick += OnBuyForAds;
            shopView.OnBuyForCoinsClick += OnBuyForCoins;
            shopView.OnBuyForKey += OnBuyForKeys;
            shopView.OnUnlockWithFollowing += OnBuyForInstagram;
            CheckRandomButtonOnAvailable();
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing in C#, so this is fine to call on a
        /// fresh element.
        /// </summary>
        private void UnbindShopElementEvents(ShopListElement shopView)
        {
            shopView.OnSelectSkin -= ShopListElementOnSelectSkin;
            shopView.OnUnlockClicked -= OnUnlockClicked;
            shopView.OnBuyForAdsClick -= OnBuyForAds;
            shopView.OnBuyForCoinsClick -= OnBuyForCoins;
            shopView.OnBuyForKey -= OnBuyForKeys;
            shopView.OnUnlockWithFollowing -= OnBuyForInstagram;
            
            CheckRandomButtonOnAvailable();
        }
        
        /// <summary>
        /// Acts only when the selected item's main good info is Locked. Every info of the good
        /// becomes Unlocked and the element's unlock button is shown. Then the ad and Instagram
        /// buttons are hidden and the challenge text is refreshed.
        /// </summary>
        public void OnUnlockClicked()
        {
            var currentSkin = SelectedSkinItem();
            if (currentSkin == null)
                return;
            
            var good = GetGoodByItem(currentSkin);
            
            if(good.GoodInfo.State != GoodState.Locked)
                return;
            
            foreach (var goodInfo in good.GoodInfoList)
            {
                currentSkin.ShopListElement.UnlockButton.gameObject.SetActive(true);
                good.SetNewInfoState(goodInfo, GoodState.Unlocked);
            }
            
            ShowRewardedButtons(false);
            SetChallengeText(challengeReward.UnlockedChallengeCount);
        }

        /// <summary>
        /// Returns unless the good has an ads-watching info. Background music is muted for the ad
        /// and restored in the callback whatever the result. Only a successful result unlocks the
        /// ads info.
        /// </summary>
        public void OnBuyForAds()
        {
            var item = SelectedSkinItem();
            if (item == null)
                return;
            
            var good = GetGoodByItem(item);
            if (!good.IsInfoExist(UnlockType.AdsWatching))
                return;
            
            AudioManager.Instance.DisableBackgroundMusic();
            
            _userProfileModel.RewardedAdsConfiguration.DefineInstanceType(RewardedInstanceType.ItemUnlock, 
                result =>
            {
                _userProfileModel.RewardedAdsConfiguration.OnSkinReward(result);
                AudioManager.Instance.EnableBackgroundMusic();
                if(!result)
                    return;

                good.SetNewInfoState(UnlockType.AdsWatching, GoodState.Unlocked);
            });

            // After the request, the rewarded buttons are offered only while the good's task view
            // is inactive.
            var view = good.GoodInfo.TaskElementView;
            ShowRewardedButtons(!view.IsViewActive);
        }

        /// <summary>
        /// Unlocks, after a rewarded video, a random locked item of the page that opens by ads,
        /// then selects it.
        /// </summary>
        public void OnUnlockRandom()
        {
            var lockedItems = GetLockedForAdsItems();
            if (lockedItems.Count == 0)
                return;

            // The int overload of Random.Range excludes its upper bound: with 3 locked items the
            // index is 0, 1 or 2.
            var item = lockedItems[UnityEngine.Random.Range(0, lockedItems.Count)];
            _shop.Purchase(item, result =>
            {
                if (!result)
                    return;

                PlayOpenSkinEffect();
                // Reselects by fetching the skin again from the shop by inventory id, so the
                // preview shows the purchased item.
                SelectSkin(_shop.GetSkin(item.InventoryId), true);
            }, true);
        }

        /// <summary>
        /// Items without a list element are skipped by the null check; null when no element view is
        /// active.
        /// </summary>
        private IShopItem SelectedSkinItem()
        {
            return ShopItems.FirstOrDefault(s => s.ShopListElement?.IsViewActive == true);
        }
        
        /// <summary>
        /// Keeps items flagged for ad unlocking that IsNotUnlocked accepts; an empty list makes
        /// OnUnlockRandom do nothing.
        /// </summary>
        List<IShopItem> GetLockedForAdsItems()
        {
            if (ShopItems == null)
                return new List<IShopItem>();
            
            return ShopItems.Where(s =>s.IsUnlockedForAds && IsNotUnlocked(s)).ToList();
        }

        private void CheckRandomButtonOnAvailable()
        {

        }

        private void OnChooseButtonClicked(bool isHumanButton)
        {
            // The tab is set before the showroom switch and the page jump, so any handler these
            // calls run that reads ShopItems, SkinId or the category lists sees the new tab.
            isHumanShop = isHumanButton;
            _shop.ChangeShowRoomFor(isHumanButton);
            // Either tab opens on its Home page.
            _pager.GoToPage(0, true);
        }

        /// <summary>
        /// Re-highlights the button of the current tab after each page change.
        /// </summary>
        private void CheckShopButtons()
        {
            switch (isHumanShop ? 0 : 1)
            {
                case 0:
                    humanShopButton.Select();
                    break;
                case 1:
                    ballShopButton.Select();
                    break;
            }
        }

        /// <summary>
        /// Matches by inventory id against every configured good and takes the first match.
        /// </summary>
        private CoolShopGoods.CoolShopGood GetGoodByItem(IShopItem item)
        {
            // The good with the item's id; null when no good has it.
            return coolShopSettings.CoolShopGoods.Goods.Find(good => good.InventoryId == item.InventoryId);
        }

        /// <summary>
        /// With 3 the text is "Complete 3 challenges". With 1 or 0 it is the singular form, for
        /// example "Complete 0 challenge".
        /// </summary>
        private void SetChallengeText(int challengesCount)
        {
            var text = challengesCount > 1 ? COMPLETE_N_CHALLENGES_LOCALIZE_TEXT : COMPLETE_N_CHALLENGE_LOCALIZE_TEXT;
            CompleteNChallengeText.text = string.Format(text, challengesCount);
        }

        /// <summary>
        /// The effect is moved to its anchor before playing, so it appears at the anchor.
        /// </summary>
        private void PlayOpenSkinEffect()
        {
            openEffect.transform.position = openEffectTransform.position;
            openEffect.PlayEffect();
        }
    }
}
