using Shop.Impl;

/// <summary>
/// The game has one wallet currency, coins; Hard names it in the level's lose flow.
/// </summary>
public enum Currency
{
    Soft,
    Hard
}

/// <summary>
/// The coin balance of the player's profile.
/// </summary>
public class CurrencyWalletModel
{
    public static CurrencyWalletModel Instance { get; } = new CurrencyWalletModel();

    public int CoinsCount
    {
        get
        {
            var profile = ProfilesFacade.Instance.Profile;
            return profile != null ? (int)profile.GetWallet<SoftCurrency>().Amount : 0;
        }
    }

    /// <summary>
    /// Adds (or, negative, takes) coins; a take larger than the balance is refused.
    /// </summary>
    public bool AddCoins(Currency currency, int amount)
    {
        var profile = ProfilesFacade.Instance.Profile;
        return profile != null && profile.UpdateWallet<SoftCurrency>(amount);
    }
}
