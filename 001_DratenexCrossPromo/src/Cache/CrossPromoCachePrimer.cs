/*
 * Collects the distinct banner URLs of the user's cross-promo list when it is constructed. It
 * offers them as Items for the cache controller to download and keep.
 */
using System;
using System.Collections.Generic;
using Core.Resources;
using Core.Utils;
using Core.Utils.Debug;
using Dratenex.CrossPromo.Configuration;
using Dratenex.CrossPromo.Data;

namespace Dratenex.CrossPromo.Cache
{
	public class CrossPromoCachePrimer
	{
		#region private fields

		private List<CrossPromoData> crossPromoConfig;

		private HashSet<string> items = new HashSet<string>();

		#endregion

		#region public properties

		public IEnumerable<string> Items => items;

		#endregion

		/// <summary>
		/// Reads the promo list of the user's cross-promo manager.
		/// </summary>
		public CrossPromoCachePrimer()
		{
			Init();
		}

		private void Init()
		{
			// Works on a copy, so sorting leaves the manager's list untouched.
			crossPromoConfig = new List<CrossPromoData>(UserController.Instance.CrossPromoManager.CrossPromoList);
			crossPromoConfig.Sort((lhs, rhs) => lhs.MinLevelNumber.CompareTo(rhs.MinLevelNumber));

			foreach (CrossPromoData data in crossPromoConfig)
			{
				// The set drops repeated URLs.
				items.Add(data.BannerUrl);
			}
		}
	}
}
