using Profile;

namespace Shop.Impl
{
    public partial class UnlockWithChallengeService
    {
        public UnlockWithChallengeService(IUserProfileModel userProfileModel) : base(userProfileModel)
        {
        }

        /// <summary>
        /// Goods priced in challenges are unlocked by winning one; a forced request is not.
        /// </summary>
        private bool CanUnlockByChallenge(IGood item)
        {
            return item.Value is ChallengeUnlockCurrency;
        }

        /// <summary>
        /// The analytics source of the unlock: the challenge and the item's id.
        /// </summary>
        private string ChooseSourceString(IGood item)
        {
            return "challenge_" + item.InventoryId;
        }
    }
}
