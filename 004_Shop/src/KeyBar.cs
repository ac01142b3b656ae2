/*
 * Draws a row of key images and fades a backing image in and out when game keys change. CheckKeys
 * is driven by Profile wallet updates and by Refresh, and it reacts only to GameKey currency. A
 * gain fades the bar in and schedules Hide, and then the keys are redrawn from the right-hand end,
 * with lastFullId kept for the next redraw. Show and Hide alternate through two flags, and each
 * one stops any running coroutine before starting its own fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyBar : MonoBehaviour
{
    [SerializeField]
    private List<KeyImage> keys;

    [SerializeField]
    private Sprite fullKey;

    [SerializeField]
    private Sprite unFullKey;

    [SerializeField]
    private Image backImage;

    [SerializeField]
    private float delayTimeOnCollect;

    [SerializeField]
    private float showOnSreensTime;

    [SerializeField]
    private float hideTime;

    /// <summary>
    /// This is the index of the first lit key; a value of keys.Count - 1 or more makes the next
    /// CheckKeys hide every key first.
    /// </summary>
    private int lastFullId;

    private float fadeTime;

    private bool isShowAvailable;

    private bool isHideAvailable;

    // Use this for initialization
    private void Start()
    {
        Profile.Inst.OnWalletUpdated += CheckKeys;
        GameKeyPopupScreen.OnAllKeySpend += GameKeyPopupOnAllKeySpend;
        Stage.OnGameKeyCollected += StageOnGameKeyCollected;
    }

    private void GameKeyPopupOnAllKeySpend()
    {
        // Every key is made visible, only the last one gets the full sprite, and lastFullId is set
        // so the next redraw clears them all.
        for (var i = 0; i < keys.Count; i++)
        {
            keys[i].ViewCanvasGroup.alpha = 1f;

            var spriteKey = i == keys.Count - 1 ? fullKey : unFullKey;
            keys[i].Image.sprite = spriteKey;
        }

        lastFullId = keys.Count - 1;
    }

    private void OnDestroy()
    {
        Profile.Inst.OnWalletUpdated -= CheckKeys;
        GameKeyPopupScreen.OnAllKeySpend -= GameKeyPopupOnAllKeySpend;
        Stage.OnGameKeyCollected -= StageOnGameKeyCollected;
    }

    private void StageOnGameKeyCollected()
    {
        // Only the profile changes here; the key images are redrawn in CheckKeys.
        Profile.Inst.AddKeys(1);
    }

    /// <summary>
    /// Redraws the keys from the saved key count.
    /// </summary>
    public void Refresh()
    {
        CheckKeys(StatisticsManager.Instance.UserProfileModel.GetWallet<Shop.Impl.KeyCurrency>(), 0f);
    }

    private void ShowAndHideAfterDelay(float delay)
    {
        Show();

        // Invoke calls Hide by name after the on-screen time plus the delay.
        Invoke("Hide", showOnSreensTime + delay);
    }

    public void Show()
    {
        isHideAvailable = true;

        // Show fades in only if Hide has run since the last fade-in. Both flags start false, so a
        // Show before any Hide only arms Hide.
        if (!isShowAvailable)
        {
            return;
        }

        fadeTime = 0f;
        // The fade runs a step a frame, in place of a fade under way.
        StopAllCoroutines();
        StartCoroutine(FadeIn());

        IEnumerator FadeIn()
        {
            while (fadeTime < 1f)
            {
                fadeTime += Time.deltaTime;

                float displayProgess = Mathf.Min(1f, fadeTime);

                var color = backImage.color;
                color.a = displayProgess;
                backImage.color = color;
                yield return null;
            }
        }

        // This runs right after the coroutine starts, not when the fade ends.
        isShowAvailable = false;
    }

    public void Hide()
    {
        isShowAvailable = true;

        if (!isHideAvailable)
        {
            return;
        }

        fadeTime = 1f;
        StopAllCoroutines();
        StartCoroutine(FadeOut());

        IEnumerator FadeOut()
        {
            while (fadeTime > 0f)
            {
                fadeTime -= Time.deltaTime;

                float displayProgess = Mathf.Min(1f, fadeTime);

                var color = backImage.color;
                color.a = displayProgess;
                backImage.color = color;
                yield return null;
            }
        }

        isHideAvailable = false;
    }

    private void CheckKeys(Profile.ICurrency currency, float difference)
    {
        if (currency.Type != Profile.CurrencyType.GameKey)
        {
            return;
        }

        if (difference > 0f)
        {
            ShowAndHideAfterDelay(delayTimeOnCollect);
        }

        if (!(lastFullId < keys.Count - 1))
        {
            for (var i = 0; i < keys.Count; i++)
            {
                keys[i].ViewCanvasGroup.alpha = 0f;
            }
        }

        for (var i = lastFullId + 1; i < keys.Count; i++)
        {
            var viewCanvasGroup = keys[i].ViewCanvasGroup;

            viewCanvasGroup.alpha = 0f;
            keys[i].Image.sprite = unFullKey;
        }

        float gameKeyCountPerChest = Profile.Inst.GameKeyCountPerChest;
        // This is the number of keys to light; for example, GameKeyCountPerChest 3 and difference
        // 1 give 3, capped at keys.Count.
        int countDifference = Mathf.Min(Mathf.CeilToInt(Mathf.Abs(gameKeyCountPerChest * difference)), keys.Count);

        // A gain starts at keys.Count - countDifference, so with 5 keys and 3 to light, indices 2
        // to 4 are shown; otherwise only the last key is shown. The last key always gets the full
        // sprite.
        for (var i = !(difference > 0f) ? keys.Count - 1 : keys.Count - 1 - countDifference + 1; i < keys.Count; ++i)
        {
            var viewCanvasGroup = keys[i].ViewCanvasGroup;

            viewCanvasGroup.alpha = 1f;
            keys[i].Image.sprite = i != keys.Count - 1 ? unFullKey : fullKey;
        }

        // With a difference of 0, as from Refresh, countDifference is 0 and this becomes
        // keys.Count.
        lastFullId = keys.Count - 1 - countDifference + 1;
    }
}
