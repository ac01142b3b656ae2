/*
 * Shows and hides a popup through a list of BaseAnimation objects, hiding the HUD banners while it
 * does. Show activates it, plays the first animation and snaps the rest to their end, and allows
 * hiding only once that first animation reports completion. Hide reverses the last animation and
 * snaps the others to their start. When the reverse finishes, it deactivates the object, runs the
 * callback stored by Show and shows the banners again. Close appends its own steps to that
 * callback before hiding.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BasePopup : MonoBehaviour
{
    [SerializeField] private PopupType popupType;
    [SerializeField] private List<BaseAnimation> animations;
    [SerializeField] protected Button closeButton;
    [SerializeField] private float scaleAnimationTime = 0.3f;

    public enum ShowType
    {
        DEFAULT,
        UPSCALE_TO_CENTER
    }

    public enum HideType
    {
        DEFAULT,
        DOWNSCALE_TO_CENTER
    }

    private Action hidedCallback;
    private object info;
    /// <summary>
    /// False while the opening animation runs and from the start of Hide, so a second Hide or Close
    /// in that span does nothing.
    /// </summary>
    private bool isHideAvailable = false; 
    private object id;

    public PopupType PopupType { get => popupType; }

    /// <summary>
    /// Raised when the user claims or closes the popup; PopupManager closes it then.
    /// </summary>
    public Action Action;
    public Action Hided;

    public static event Action OnPopupHide;

    /// <summary>
    /// Raised once a popup closed through Close has hidden; popups are reused, not destroyed.
    /// </summary>
    public virtual void OnDestroy()
    {
        OnPopupHide?.Invoke();
    }

    public virtual void Init(object info)
    {
        this.info = info;

        if (closeButton != null)
        {
            // Removing first keeps repeated Init calls from stacking the listener.
            closeButton.onClick.RemoveListener(OnCloseClicked);
            closeButton.onClick.AddListener(OnCloseClicked);
        }
    }

    protected void OnCloseClicked()
    {
        Action?.Invoke();
    }

    /// <summary>
    /// Hides the popup; once hidden, onClosed runs, then Hided, then OnPopupHide is raised. A close
    /// before Hide is available (the opening animation still runs) is ignored.
    /// </summary>
    public void Close(Action onClosed)
    {
        if (!isHideAvailable)
        {
            return;
        }

        // Hided is read now, so a handler assigned after this call does not run for this close.
        var hided = Hided;
        hidedCallback += () =>
        {
            onClosed?.Invoke();
            hided?.Invoke();
            OnPopupHide?.Invoke();
        };
        Hide();
    }

    public virtual void Show(object info = null, Action hidedCallback = null)
    {
        HUDController.Instance.HideBanners();

        // Replaces any leftover callback; Close later adds to it with +=.
        this.hidedCallback = hidedCallback;
        this.info = info;

        gameObject.SetActive(true);

        int activeAnimationIndex = 0;
        // Without animations the popup can close at once.
        isHideAvailable = animations.Count == 0;

        for (var i = 0; i < animations.Count; i++)
        {
            var animation = animations[i];

            if (i == activeAnimationIndex)
            {
                animation.Play(() =>
                {
                    isHideAvailable = true;
                });

                continue;
            }

            animation.ToEnd();
        }
    }

    public virtual void Hide()
    {
        if (!isHideAvailable)
        {
            return;
        }

        isHideAvailable = false;

        // Taken and cleared before anything runs, so each stored callback fires at most once.
        var onHide = hidedCallback;
        hidedCallback = null;

        HUDController.Instance.HideBanners();

        // With no animations the hide is immediate and the loop below does nothing.
        if (animations.Count == 0)
        {
            gameObject.SetActive(false);
            onHide?.Invoke();
            HUDController.Instance.ShowBanners();
        }

        for (int i = 0; i < animations.Count; i++)
        {
            var animation = animations[i];

            if (i == animations.Count - 1)
            {
                animation.Reverse(() =>
                {
                    gameObject.SetActive(false);

                    onHide?.Invoke();

                    HUDController.Instance.ShowBanners();
                });

                continue;
            }

            animation.ToStart();
        }
    }

    /// <summary>
    /// Activates the popup; UPSCALE_TO_CENTER grows it from nothing to its full size.
    /// </summary>
    protected void AnimShowPopup(ShowType showType)
    {
        gameObject.SetActive(true);

        if (showType == ShowType.UPSCALE_TO_CENTER)
        {
            transform.localScale = Vector3.zero;
            // SetLink kills the tween if the GameObject is destroyed.
            transform.DOScale(Vector3.one, scaleAnimationTime).SetLink(gameObject);
        }
    }

    /// <summary>
    /// Hides the popup; DOWNSCALE_TO_CENTER shrinks it to nothing first.
    /// </summary>
    protected void AnimHidePopup(HideType hideType)
    {
        if (hideType == HideType.DOWNSCALE_TO_CENTER)
        {
            transform.DOScale(Vector3.zero, scaleAnimationTime).SetLink(gameObject).OnComplete(() =>
            {
                // Scale is restored before Hide so the next show does not start at zero.
                transform.localScale = Vector3.one;
                Hide();
            });
            return;
        }

        Hide();
    }

    public void FILL_ANIMATION_DEBUG()
    {
        // Counts the animations that finished filling, so the logged number is the zero-based
        // position of the one that threw. Animations after it are not filled.
        int index = 0;

        try
        {
            animations.ForEach(anim =>
            {
                anim.FillDebugMoveParameters();
                index++;
            });
        }
        catch
        {
            Debug.Log("FAILED ANIMATION FOUND : " + index);
        }
    }
}
