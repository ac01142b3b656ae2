/// <summary>
/// A store product's prices as text: the price now, the old price (crossed out) and the currency.
/// </summary>
public class IapInfo
{
    public string price_string;
    public string old_price;
    public string currency_code;
}
