using System.Threading.Tasks;
using UnityEngine;

namespace Profile
{
	/// <summary>
	/// Read and Write pass the whole IUserProfile at once, asynchronously.
	/// </summary>
	public class PlayerPrefsStorage : IPersistentStorage<IUserProfile>
	{
		private static string PLAYER_INVENTORY_ITEMS;

		public async Task Write(IUserProfile profile)
		{
		}

		public async Task<IUserProfile> Read()
		{
			return default;
		}
	}
}
