using System;
using System.Collections.Generic;
using UnityEngine;

public class BasePopup : MonoBehaviour
{
    [SerializeField] private PopupType popupType;
    [SerializeField] private List<BaseAnimation> animations;

    private Action hidedCallback;
    private object info;
    private bool isHideAvailable = false; 
    private object id;

    public PopupType PopupType { get => popupType; }

    public static event Action OnPopupHide;

    /// <summary>
    /// Fires on destruction, not on Hide.
    /// </summary>
    public virtual void OnDestroy()
    {
        OnPopupHide?.Invoke();
    }

    /// <summary>
    /// Only the first animation's completion enables Hide, and the others jump to their end. With
    /// no animations, Hide never proceeds.
    /// </summary>
    public virtual void Show(object info = null, Action hidedCallback = null)
    {
        HUDController.Instance.HideBanners();

        this.hidedCallback = hidedCallback;
        this.info = info;

        gameObject.SetActive(true);

        int activeAnimationIndex = 0;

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

        // The callback is moved to a local, so a Show during the reverse animation keeps its own
        // callback.
        var onHide = hidedCallback;
        hidedCallback = null;

        HUDController.Instance.HideBanners();

        for (int i = 0; i < animations.Count; i++)
        {
            var animation = animations[i];

            // Only the last animation reverses, and its completion deactivates the popup, runs the
            // callback and restores banners. The others jump to start.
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

    public void FILL_ANIMATION_DEBUG()
    {
        int index = 0;

        // Logs the index of the first animation that throws, and the rest are skipped.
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
