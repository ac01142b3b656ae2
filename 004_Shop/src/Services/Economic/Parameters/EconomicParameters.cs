/*
 * Works out the coin reward of a game event. The Resources asset EconomicParameters lists a
 * TriggerParameter per EventTrigger, and its LevelDependableReward turns the player's level into
 * coins. Instance loads that asset on first use and caches it.
 */
using System;
using System.Collections.Generic;
using Profile;
using UnityEngine;

namespace Services.Economic.Parameters
{
    public enum EventTrigger
    {
        Reborn
    }

    /// <summary>
    /// Rewards per event, from the Resources asset "EconomicParameters" (none: every reward is 0).
    /// </summary>
    public class EconomicParameters : ScriptableObject
    {
        private static EconomicParameters instance;

        [SerializeField] private List<TriggerParameter> triggerParameters = new List<TriggerParameter>();

        public static EconomicParameters Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<EconomicParameters>("EconomicParameters");
                }

                if (instance == null)
                {
                    // With no asset shipped, an empty instance is cached instead, so every trigger
                    // falls to the default below and pays 0.
                    instance = CreateInstance<EconomicParameters>();
                }

                return instance;
            }
        }

        public TriggerParameter GetTriggerParameter(EventTrigger trigger)
        {
            // The first entry for the trigger wins. A missing trigger gets a fresh, unsaved
            // parameter whose reward is zero coins.
            return triggerParameters.Find(x => x.trigger == trigger) ?? new TriggerParameter { trigger = trigger };
        }
    }

    [Serializable]
    public class TriggerParameter
    {
        public EventTrigger trigger;
        public LevelDependableReward LevelDependableReward = new LevelDependableReward();
    }

    /// <summary>
    /// Coins that grow with the level: baseCoins + coinsPerLevel * level.
    /// </summary>
    [Serializable]
    public class LevelDependableReward
    {
        public int baseCoins;
        public int coinsPerLevel;

        public int GetCurrencyForLevel(int level, CurrencyType currencyType)
        {
            // Only coins scale: baseCoins 10 and coinsPerLevel 5 at level 3 give 10 + 15 = 25; any
            // other currency gives 0.
            return currencyType == CurrencyType.Coin ? baseCoins + coinsPerLevel * level : 0;
        }
    }
}
