/*
 * Saves the whole user profile as one JSON string in PlayerPrefs and rebuilds it from there. Write
 * flattens the profile into the serializable ProfileData, CurrencyData and ItemData classes. Read
 * reverses that, recreating currency objects from their stored type names.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Profile.Impl;
using UnityEngine;

namespace Profile
{
	public class PlayerPrefsStorage : IPersistentStorage<IUserProfile>
	{
		private static string PLAYER_INVENTORY_ITEMS;

		public async Task Write(IUserProfile profile)
		{
			// Null profile parts save as defaults: no Data gives null strings, no Stats a score of
			// 0, and no Inventory empty lists.
			var data = new ProfileData
			{
				name = profile.Data?.Name,
				skinId = profile.Data?.SkinId,
				ballId = profile.Data?.BallId,
				totalScore = profile.Stats != null ? profile.Stats.TotalScore : 0
			};
			if (profile.Inventory?.Currencies != null)
			{
				foreach (ICurrency currency in profile.Inventory.Currencies)
				{
					// Keeps the runtime type's full name so Read can recreate the same currency
					// class with its amount.
					data.currencies.Add(new CurrencyData { type = currency.GetType().FullName, amount = currency.Amount });
				}
			}
			if (profile.Inventory?.Items != null)
			{
				foreach (IInventoryItem item in profile.Inventory.Items)
				{
					data.items.Add(new ItemData { id = item.InventoryId, type = item.InventoryType });
				}
			}
			// Save writes the changed prefs to disk at once instead of waiting for the application
			// to quit.
			PlayerPrefs.SetString(PLAYER_INVENTORY_ITEMS, JsonUtility.ToJson(data));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// A profile never saved reads as an empty one: no name, no worn skins, no coins, no items.
		/// </summary>
		public async Task<IUserProfile> Read()
		{
			string json = PlayerPrefs.GetString(PLAYER_INVENTORY_ITEMS, "");
			// A missing or empty value gives a fresh ProfileData: null strings, score 0 and empty
			// lists.
			ProfileData data = string.IsNullOrEmpty(json) ? new ProfileData() : JsonUtility.FromJson<ProfileData>(json);

			var inventory = new CoolUserProfile.UserInventory { Currencies = new List<ICurrency>(), Items = new List<IInventoryItem>() };
			foreach (CurrencyData currencyData in data.currencies ?? new List<CurrencyData>())
			{
				// An entry whose name resolves to no type, or to one that does not implement
				// ICurrency, is skipped without error; a match is built through its parameterless
				// constructor.
				Type type = Type.GetType(currencyData.type ?? "");
				if (type != null && typeof(ICurrency).IsAssignableFrom(type))
				{
					var currency = (ICurrency)Activator.CreateInstance(type);
					currency.Amount = currencyData.amount;
					inventory.Currencies.Add(currency);
				}
			}
			foreach (ItemData itemData in data.items ?? new List<ItemData>())
			{
				inventory.Items.Add(new Item(itemData.id, itemData.type));
			}

			// Each call returns a new object whose three parts are always filled, even for a
			// profile that was never saved.
			return new CoolUserProfile
			{
				Data = new CoolUserProfile.UserData { Name = data.name, SkinId = data.skinId, BallId = data.ballId },
				Stats = new CoolUserProfile.UserStats { TotalScore = data.totalScore },
				Inventory = inventory
			};
		}

		/// <summary>
		/// JsonUtility uses field names as JSON keys, so renaming a field leaves its saved values
		/// unread.
		/// </summary>
		[Serializable]
		public class ProfileData
		{
			public string name;
			public string skinId;
			public string ballId;
			public long totalScore;
			public List<CurrencyData> currencies = new List<CurrencyData>();
			public List<ItemData> items = new List<ItemData>();
		}

		[Serializable]
		public class CurrencyData
		{
			public string type;
			public float amount;
		}

		[Serializable]
		public class ItemData
		{
			public string id;
			public InventoryType type;
		}
	}
}
