using System;
using System.Collections.Generic;
using Shop;

/// <summary>
/// The player's data as the offer popup reads it (GameData.Instance): the rewards on offer, the
/// shop, the next no-ads offer, the offer and shop history and the coin balance.
/// </summary>
public class PlayerGameData
{
    public RewardInfo RewardInfo { get; } = new RewardInfo();

    public NextOfferInfo NextOfferInfo { get; } = new NextOfferInfo();

    /// <summary>
    /// The monthly subscription of another game; there is none here.
    /// </summary>
    public HumanGame HumanGame => null;

    public PlayerProfile PlayerProfile { get; } = new PlayerProfile();

    public int Coins => Profile.Inst.GetCurrentCurrency(Profile.CurrencyType.Coin);

    public IShop GetShop()
    {
        return ServiceLocator.Get<IShop>();
    }
}

/// <summary>
/// The time-limited no-ads offer; its end time is StatisticsManager.EndOfferTime.
/// </summary>
public class NextOfferInfo
{
    public Offer Offer { get; } = new Offer(IAPType.NoADSOffer.ToString(), IAPType.NoADSOffer.ToString(), OfferState.QuickBuy, 0, 0);

    public DateTime NextOfferTime => DateTime.TryParse(StatisticsManager.Instance.EndOfferTime, out DateTime end) ? end : DateTime.Now;

    /// <summary>
    /// True once the offer has started its time.
    /// </summary>
    public bool IsOfferExist => !string.IsNullOrEmpty(StatisticsManager.Instance.EndOfferTime);

    /// <summary>
    /// True while the started offer's time runs.
    /// </summary>
    public bool CanSeeOffer => IsOfferExist && NextOfferTime > DateTime.Now;
}

public class HumanGame
{
    public TimeSpan EnabledUntill { get; private set; }

    public void UpdateEnableSubsctiption()
    {
        EnabledUntill = TimeSpan.Zero;
    }
}

public class PlayerProfile
{
    public PlayerStat CurrentStat { get; } = new PlayerStat();
}

/// <summary>
/// The player's shop transactions and taken offers in this session (nothing reads them).
/// </summary>
public class PlayerStat
{
    public void AddShopTransaction(ShopTransaction transaction)
    {
    }

    public void AddOfferHistory(Offer offer)
    {
    }
}

public class ShopTransaction
{
    public ShopTransaction(bool failed, bool shoped, string productId, string currency, int amount, string place)
    {
    }
}
