/*
 * Plain mutable profile holder with a name, chosen skin and ball ids, a total score, and lists of
 * currencies and items. Every part is settable and may be null. PlayerPrefsStorage.Read always
 * fills all three parts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Profile.Impl
{
    public class CoolUserProfile : IUserProfile
    {
        public IUserData Data { get; set; }
        public IUserStats Stats { get; set; }
        public IUserInventory Inventory { get; set; }

        public override string ToString()
        {
            // Null-conditional access lets a partly filled profile print: a missing part shows as
            // blank, e.g. no Stats gives "score:" with nothing after it.
            return $"{Data?.Name} skin:{Data?.SkinId} ball:{Data?.BallId} score:{Stats?.TotalScore} currencies:{Inventory?.Currencies?.Count} items:{Inventory?.Items?.Count}";
        }

        public class UserData : IUserData
        {
            public string Name { get; set; }
            public string SkinId { get; set; }
            public string BallId { get; set; }
        }

        public class UserInventory : IUserInventory
        {
            public List<ICurrency> Currencies { get; set; }
            public List<IInventoryItem> Items { get; set; }
        }

        public class UserStats : IUserStats
        {
            public long TotalScore { get; set; }
        }
    }
}
