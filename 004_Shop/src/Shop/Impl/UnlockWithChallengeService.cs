/*
 * Unlocks a good by starting a special challenge when CanUnlockByChallenge allows it. It logs the
 * start, win or loss to design analytics. Unlock returns at once, and the outcome arrives later
 * through the challenge callback.
 */
using System;
using Planets.Challenges;
using Planets.Tutorial;
using Profile;
using Utils;

namespace Shop.Impl
{
    public partial class UnlockWithChallengeService : CoolUnlockService
    {
        public override bool Unlock(IGood item, bool isForce, Action<bool> callback)
        {
            // Выполняем спец челлендж, если у нас не хватает средства разблокировать его
            if (CanUnlockByChallenge(item))
            {
                IAnalyticsProvider analyticsProvider = CrosspromoViewScreenModel.AnalyticsProvider;
                InventoryAnalytics analytics = new InventoryAnalytics(analyticsProvider, 0, ChooseSourceString(item));
                analytics.LogDesignStartStorageItem(item.InventoryType);
                
                IChallengeManager challengeManager = CrosspromoViewScreenModel.ChallengeManager;
                
                IFruitModifier fruitModifierExtraPoints = ChallengeFruitModifiers.GetExtraPointsModifier(6);
                IFruitGenerator fruitPointsGenerator = new BasePointsFruitGenerator(fruitModifierExtraPoints);
                challengeManager.AddChallenge(
                    new Challenge(
                        new ScoreLevelDuration(300, 30, 0),
                        new FruitGeneratorManager(),
                        PointsCountingStrategy.AddBonusPoints,
                        fruitPointsGenerator, new TutorialBuffDescriptionShower(CrosspromoProjectConfig.CrosspromoTutorial)),
                    challengeResult =>
                    {
                        // Only a win unlocks; any other result leaves the good locked and is
                        // logged as a failure.
                        bool success = challengeResult == ChallengeResults.Win;
                        if (success)
                        {
                            UnlockInternal(item);  
                        }
                    
                        // The callback runs after UnlockInternal, so on a win the item is already
                        // in the profile when the caller is told.
                        if (callback != null)
                        {
                            callback(challengeResult == ChallengeResults.Win);
                        }

                        if (success)
                        {
                            analytics.LogDesignCompleteStorageItem(item.InventoryType);
                        }
                        else
                        {
                            analytics.LogDesignFailStorageItem(item.InventoryType);
                        }
                    });
                
                // True stops UnlockManager from asking further services, even though the challenge
                // is still running.
                return true;
            }

            // False lets the manager try the next service.
            return false;
        }
    }
}
