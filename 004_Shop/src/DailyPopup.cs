using DG.Tweening;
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

    private void Start()
    {
        claimButton.onClick.AddListener(() =>
        {
            // Disabled at once so repeated taps cannot claim twice.
            claimButton.interactable = false;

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
