/*
 * Advances by each coins change as a share of GoalValue: with GoalValue 200, gaining 50 coins adds
 * 0.25, and a negative change lowers progress.
 */
using Profile;
using UnityEngine;

public class CollectNCoinsMission : BaseMission
{
    private void Start()
    {
        Inst.OnWalletUpdated += UserProfileModelOnWalletUpdated;
    }

    private void OnDestroy()
    {
        Inst.OnWalletUpdated -= UserProfileModelOnWalletUpdated;
    }

    private void UserProfileModelOnWalletUpdated(Profile.ICurrency currency, float difference)
    {
        if ( currency.Type != CurrencyType.Coins )
            return;

        Progress += difference / GoalValue;
    }

}
