using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prize popup: a gift of a skin the player does not own yet (a hero, else a ball). Opening
/// the gift raises OnOpenPrize; claiming it gives the skin, raises OnClickReward and closes the
/// popup.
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
        Shop.IShopItem prize = Profile.Inst.NextRandomHuman ?? Profile.Inst.NextRandomBall;

        openButton?.onClick.RemoveAllListeners();
        openButton?.onClick.AddListener(() => OnOpenPrize?.Invoke());
        claimButton?.onClick.RemoveAllListeners();
        claimButton?.onClick.AddListener(() =>
        {
            Profile.Inst.GiveItem(prize);
            OnClickReward?.Invoke();
            OnCloseClicked();
        });
    }
}
