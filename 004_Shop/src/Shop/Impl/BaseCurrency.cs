/*
 * Holds a currency amount; Copy builds a new T with the same Amount, and Type stays None unless a
 * subclass overrides it.
 */
using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Абстрактная внутренняя валюта
    /// </summary>
    public abstract class BaseCurrency<T> : ICurrency
        where T : ICurrency, new()
    {
        public float Amount { get; set; }

        public virtual CurrencyType Type => CurrencyType.None;
            
        public ICurrency Copy()
        {
            return new T
            {
                Amount = Amount
            };
        }

        public override string ToString()
        {
            // A subclass named X with Amount 50 prints "X:50".
            return $"{GetType().Name}:{Amount}";
        }
    }
}
