/*
 * Shows a 3D preview of one shop skin. DrawSkin destroys the previous preview, instantiates the
 * skin's prefab under either the ball root or the hero root, and grows it in with a scale tween.
 * Ball categories, as listed in the settings, spin through Update and have the light off, while
 * other skins turn the light on. The other public draw methods all go through Initialize to
 * DrawSkin, and Destroy clears the preview so the same skin can be drawn again.
 */
using DG.Tweening;
using JetBrains.Annotations;
using Shop;
using Shop.CoolShop;
using UnityEngine;

namespace Ui.Screens.Shop
{
    public class SkinWindowDrawer : MonoBehaviour
    {
        [SerializeField] private Transform RootSkin;
        [SerializeField] private Transform BallRootSkin;
        [SerializeField] private GameObject lightObject;
        [SerializeField] private Vector3 ballRotateSpeeds;
        [SerializeField] private Material blackMaterial;
        [SerializeField] private CoolShopSettings coolShopSettings;

        [CanBeNull] private GameObject _currentView;
        [CanBeNull] private IShopItem _currentSkin;
        private bool isNeedRotateAnimation;

        private void Awake()
        {
            lightObject.SetActive(false);
        }
        
        /// <summary>
        /// Draws the skin with the drawer's shop settings.
        /// </summary>
        public void Initialize(IShopItem skin)
        {
            // Serialized settings take priority, and the current shop settings are used when none
            // are assigned.
            DrawSkin(skin, coolShopSettings != null ? coolShopSettings : CoolShopSettings.GetCurrentCoolShopSettings());
        }

        /// <summary>
        /// Draws the hero when one is given, else the ball.
        /// </summary>
        public void Draw(IShopItem ball = null, IShopItem human = null)
        {
            Initialize(human ?? ball);
        }

        /// <summary>
        /// Draws the first of the items whose name is listed, else the first item.
        /// </summary>
        public void InitializeWindow(System.Collections.Generic.List<IShopItem> items, System.Collections.Generic.List<string> names, string windowName)
        {
            if (items.Count == 0)
            {
                return;
            }
            // If no item's name is listed, items[0] is used; the empty check above keeps that
            // index valid.
            Initialize(items.Find(item => names.Contains(item.Name)) ?? items[0]);
        }

        /// <summary>
        /// Moves the preview to the middle of its parent.
        /// </summary>
        public Tween ProcessToCenter()
        {
            return transform.DOLocalMove(Vector3.zero, UiAnimationConfig.PreviewAppearenceAnimationTime);
        }

        /// <summary>
        /// The drawer holds no buttons of its own, so there is nothing to move.
        /// </summary>
        public void CheckButtonsPosition()
        {
        }

        public void DrawSkin(IShopItem skin, CoolShopSettings coolShopSettings, bool isDarkPreview = false)
        {
            // A repeated item, compared by reference, keeps its preview. Destroy resets
            // _currentSkin so that the next call redraws.
            if (_currentSkin == skin)
            {
                return;
            }
            
            _currentSkin = skin;
            Invalidate();

            // Whether a skin is a ball is decided by the settings passed in, not by the item's
            // InventoryType.
            bool isBallCategory = coolShopSettings.BallCategories.Exists(value => value == skin.Category);
            
            if (isBallCategory)
            {
                _currentView = Instantiate(_currentSkin.SkinPrefab, BallRootSkin);
                lightObject.SetActive(false);
                // Ball previews spin every frame in Update until a non-ball skin switches rotation
                // off.
                isNeedRotateAnimation = true;
            }
            else
            {
                _currentView = Instantiate(_currentSkin.SkinPrefab, RootSkin);
                lightObject.SetActive(true);
                isNeedRotateAnimation = false;
            }

            // Starting at zero scale makes the preview grow to full size over the preview
            // animation time.
            _currentView.transform.localScale = Vector3.zero;
            _currentView.transform.DOScale(1, UiAnimationConfig.PreviewAppearenceAnimationTime);

            if (isDarkPreview)
            {
                // A black copy is made only when asked for, and only if the prefab has a
                // BackgroundSimpleRecoloring.
                BackgroundSimpleRecoloring recoloring = _currentView.GetComponent<BackgroundSimpleRecoloring>();
                if (recoloring != null)
                {
                    recoloring.InitBlackCopy();
                }
            }
        }

        private void Invalidate()
        {
            if (_currentView != null)
            {
                BackgroundSimpleRecoloring recoloring = _currentView.GetComponent<BackgroundSimpleRecoloring>();
                if (recoloring != null)
                {
                    recoloring.CleanMaterialLink();
                }
            }
            
            if (_currentView != null)
            {
                // Tweens on the old preview are killed before it is destroyed, so none is left
                // running on it.
                _currentView.transform.DOKill();
                Destroy(_currentView);
            }
        }

        public void Destroy()
        {
            Invalidate();
            _currentSkin = null;
        }

        private void OnDestroy()
        {
            RootSkin.DOKill();
        }

        private void Update()
        {
            if (isNeedRotateAnimation)
            {
                BallRootSkin.Rotate(ballRotateSpeeds * Time.deltaTime);
            }
        }
    }
}
