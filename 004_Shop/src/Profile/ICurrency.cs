/*
 * A currency with a settable amount, a fixed type, and a Copy that returns another ICurrency.
 */
namespace Profile
{
public interface ICurrency
{
    float Amount { get; set; }
    CurrencyType Type { get; }
    ICurrency Copy();
}
}
