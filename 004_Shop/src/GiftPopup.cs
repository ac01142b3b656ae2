using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prize popup: opening the gift raises OnOpenPrize, claiming it raises OnClickReward and
/// closes the popup.
/// </summary>
public class GiftPopup : BasePopup
{
    public static event Action OnClickReward;
    public static event Action OnOpenPrize;

    [SerializeField] private Button openButton;
    [SerializeField] private Button claimButton;

    public override void Init(object info)
    {
        base.Init(info);

        openButton?.onClick.RemoveAllListeners();
        openButton?.onClick.AddListener(() => OnOpenPrize?.Invoke());
        claimButton?.onClick.RemoveAllListeners();
        claimButton?.onClick.AddListener(() =>
        {
            OnClickReward?.Invoke();
            OnCloseClicked();
        });
    }
}
