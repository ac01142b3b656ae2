using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Daily calendar popup. The claim button collects the selected day's reward, then hides after
/// waitTime.
/// </summary>
public class DailyPopup : BasePopup
{
    [SerializeField] private List<DailyPopupObject> dailyPopupObjects;
    [SerializeField] private Button claimButton;
    [SerializeField] private float waitTime;

    private int day;

    /// <summary>
    /// PlayerPrefs key of today's claim: 1 once today's reward was claimed.
    /// </summary>
    public static string PREF_KEY => "daily_reward_claimed_" + DateTime.Now.ToString("yyyyMMdd");

    /// <summary>
    /// Lays out the calendar: each cell gets its day, and the cell of today is selected.
    /// </summary>
    public override void Show(object info = null, Action hidedCallback = null)
    {
        base.Show(info, hidedCallback);

        for (int i = 0; i < dailyPopupObjects.Count; i++)
        {
            dailyPopupObjects[i].Set(i);
        }

        day = PlayerPrefs.GetInt(ShopTestLogic.SHOP_DAY, 0) % GameInSchedule.DAY_COUNT + 1;
        claimButton.interactable = PlayerPrefs.GetInt(PREF_KEY, 0) == 0;
    }

    private void Start()
    {
        claimButton.onClick.AddListener(() =>
        {
            // Disabled at once so repeated taps cannot claim twice; today's claim is saved.
            claimButton.interactable = false;
            PlayerPrefs.SetInt(PREF_KEY, 1);

            // On the last scheduled day, the offer is saved before the claim and shown after it.
            if (day == GameInSchedule.DAY_COUNT)
            {
                CompanyAPI.GetInstance().LenivayaOchko.SaveOffer();
            }

            // Only the selected day claims. If none is selected, nothing happens and the button
            // stays disabled.
            dailyPopupObjects.Find(value => value.isSelected)?.ClaimReward(() =>
            {
                if (day == GameInSchedule.DAY_COUNT)
                {
                    CompanyAPI.GetInstance().LenivayaOchko.ShowOffer();
                }

                DOTween.Sequence()
                    .AppendInterval(waitTime)
                    .AppendCallback(() =>
                    {
                        Hide();
                    });
            });
        });
    }

    public override void OnDestroy()
    {
        claimButton.onClick.RemoveAllListeners();
    }
}
