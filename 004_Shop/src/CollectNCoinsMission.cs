using UnityEngine;

public class CollectNCoinsMission : BaseMission
{
    private void Start()
    {
        Game.UserProfileModel.OnWalletUpdated += UserProfileModelOnWalletUpdated;
    }

    private void OnDestroy()
    {
        Game.UserProfileModel.OnWalletUpdated -= UserProfileModelOnWalletUpdated;
    }

    private void UserProfileModelOnWalletUpdated(Profile.ICurrency currency, float difference)
    {
        if ( currency.Type != CurrencyType.Coins )
            return;

        // A 50-coin gain toward a 200 goal adds 0.25. Negative differences lower progress.
        Progress += difference / GoalValue;
    }

}
