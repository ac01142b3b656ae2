using System;
using System.Collections.Generic;
using Profile;
using Shop;
using Shop.Impl;
using UnityEngine;

/// <summary>
/// The chest opened with keys: when the key bar is full, OpenChest spends a chest's keys and
/// rolls the prize of GameKeyReward (a skin, hero or ball by humanChance, or coins in steps).
/// </summary>
public class GameKeyPopupScreen : MonoBehaviour
{
    public static event Action OnAllKeySpend;

    [SerializeField] private GameKeyReward gameKeyReward;

    /// <summary>
    /// False when there are too few keys: nothing is spent. Else the prize is given and saved.
    /// </summary>
    public bool OpenChest()
    {
        IUserProfileModel model = StatisticsManager.Instance.UserProfileModel;
        if (!model.UpdateWallet<KeyCurrency>(-Inst.GameKeyCountPerChest))
        {
            return false;
        }
        Shop.CoolShop.CoolShopGoods.RaiseKeysAmountUpdated();

        IShopItem skin = null;
        if (UnityEngine.Random.value < gameKeyReward.skinChance)
        {
            IShop shop = ServiceLocator.Get<IShop>();
            List<IShopItem> skins = UnityEngine.Random.value < gameKeyReward.humanChance ? shop.HumanSkinView : shop.BallSkinView;
            skins = skins.FindAll(item => item.IsLocked);
            skin = skins.Count > 0 ? skins[UnityEngine.Random.Range(0, skins.Count)] : null;
        }

        if (skin != null)
        {
            Inst.GiveItem(skin);
        }
        else
        {
            int steps = gameKeyReward.step > 0 ? Mathf.FloorToInt((gameKeyReward.endCoinsValue - gameKeyReward.beginCoinsValue) / gameKeyReward.step) : 0;
            model.UpdateWallet<SoftCurrency>(gameKeyReward.beginCoinsValue + UnityEngine.Random.Range(0, steps + 1) * gameKeyReward.step);
        }

        OnAllKeySpend?.Invoke();
        return true;
    }
}
