using Profile;

namespace Shop.Impl
{
    /// <summary>
    /// Challenges won; a good priced in it opens once that many challenges are won.
    /// </summary>
    public class ChallengeUnlockCurrency : BaseCurrency<ChallengeUnlockCurrency>
    {
        public override CurrencyType Type => CurrencyType.ChallengeProgress;
    }
}
