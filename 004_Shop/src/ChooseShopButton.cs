/*
 * Drives one shop tab button, Heroes or Balls. Awake binds the button's click to raise
 * OnSelectCallback with isHumanButton. Select records the button in a static field shared by all
 * instances, so selecting one lowers the previously selected one. ActiveButton tweens the anchored
 * Y to the active or default height and swaps the sprite to match.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChooseShopButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image image;
    [SerializeField] private Sprite activeButtonSprite;
    [SerializeField] private Sprite defaultButtonSpite;
    [SerializeField] private float activeYPosition;
    [SerializeField] private float defaultYPosition;
    [SerializeField] private AnimationInfo animationInfo;
    [SerializeField] private bool isHumanButton;
    private RectTransform rectTransform;
    /// <summary>
    /// Shared by every ChooseShopButton; null until the first Select.
    /// </summary>
    private static ChooseShopButton selectedButton;

    /// <summary>
    /// Raised on a click with the tab the button stands for: true for Heroes, false for Balls.
    /// </summary>
    public event Action<bool> OnSelectCallback;



    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        animationInfo.Init(rectTransform);
        AddListener(() => OnSelectCallback?.Invoke(isHumanButton));
    }

    /// <summary>
    /// Highlights this tab and lowers the one highlighted before.
    /// </summary>
    public void Select()
    {
        if (selectedButton != null && selectedButton != this)
        {
            selectedButton.ActiveButton(false);
        }
        selectedButton = this;
        ActiveButton(true);
    }

    private void OnDestroy()
    {
        // Kills the animationInfo tween and removes every click listener, including the one added
        // in Awake.
        animationInfo.KillAnimation();
        button.onClick.RemoveAllListeners();
    }

    public void ActiveButton(bool isActive)
    {
        if (isActive)
        {
            // The sprite changes in OnStart, so it swaps when the tween actually begins rather
            // than at the call.
            rectTransform.DOAnchorPosY(activeYPosition, animationInfo.Time).SetEase(animationInfo.Ease)
                .OnStart(() =>
                {
                    image.sprite = activeButtonSprite;
                }).Play();
        }
        else
        {
            rectTransform.DOAnchorPosY(defaultYPosition, animationInfo.Time).SetEase(animationInfo.Ease)
                .OnStart(() =>
                {
                    image.sprite = defaultButtonSpite;
                }).Play();
        }
    }
    
    public void AddListener(Action callback)
    {
        button.onClick.AddListener(() => callback.Invoke());
    }
}
