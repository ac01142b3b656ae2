/*
 * Keeps a TOptions object filled from Firebase Remote Config. Initialize seeds it with
 * SetDefaults, then starts a fetch right away if the FirebaseService is ready, or once its
 * Initialized event fires. A successful fetch is activated, and LoadOptions runs on a pool task.
 * LoadOptions builds a fresh object, matches each remote key to a property, parses the value into
 * it, swaps it into CurrentValue and raises OnUpdated through the service. A failed or pending
 * fetch leaves the options as they are.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Integration.RemoteConfig;
using Firebase.RemoteConfig;

namespace Integration.RemoteConfig.OptionsMonitor
{
	using FirebaseConfig = FirebaseRemoteConfig;

	/// <summary>
	/// TOptions needs a parameterless constructor because SetDefaults falls back to new TOptions()
	/// when the type is not RemoteConfig.
	/// </summary>
	public class FirebaseRemoteOptionsMonitor<TOptions> : IOptionsMonitor<TOptions> where TOptions : class, new()
	{
		/// <summary>
		/// Replaced as a whole on each load rather than changed in place, so a caller holding an
		/// earlier CurrentValue keeps that object unchanged.
		/// </summary>
		private TOptions _options;
		private FirebaseService _service;

		public TOptions CurrentValue { get => _options; }

		/// <summary>
		/// The arguments carry the previous options object; the new values are read from
		/// CurrentValue.
		/// </summary>
		public event EventHandler<OptionsUpdateArgs> OnUpdated;

		/// <summary>
		/// The options start as the code's defaults; the fetched values replace them later.
		/// </summary>
		public void Initialize()
		{
			// Initialize must run before Dispose, since _service is only assigned here.
			_service = FirebaseService.Current;
			_options = SetDefaults();

			if (_service.IsInitialized)
			{
				FetchOptions();
			}
			else
			{
				// The handler unsubscribes itself, so this path triggers a single fetch.
				_service.Initialized += FirebaseServiceOnInitialized;
			}
		}

		public void Dispose()
		{
			// Removing a handler that is not attached does nothing, so this is harmless after the
			// handler has already run.
			_service.Initialized -= FirebaseServiceOnInitialized;
		}

		private void FirebaseServiceOnInitialized()
		{
			_service.Initialized -= FirebaseServiceOnInitialized;
			FetchOptions();
		}

		private void FetchOptions()
		{
			// The argument is the cache expiration, so values cached for more than one second are
			// fetched again.
			var fetchReguest = FirebaseConfig.DefaultInstance.FetchAsync(TimeSpan.FromSeconds(1));
			fetchReguest.ContinueWith(tsk =>
			{
				// The outcome is read from the shared instance's Info rather than from the task,
				// and only Success goes on to change the options.
				switch (FirebaseConfig.DefaultInstance.Info.LastFetchStatus)
				{
					case LastFetchStatus.Failure:
						switch (FirebaseConfig.DefaultInstance.Info.LastFetchFailureReason)
						{
							case FetchFailureReason.Invalid:
								break;
						}

						break;

					case LastFetchStatus.Pending:
						break;

					case LastFetchStatus.Success:
						// Activation makes the fetched values visible in AllValues. LoadOptions
						// runs after activation finishes, whatever its outcome.
						FirebaseConfig.DefaultInstance.ActivateAsync().ContinueWith((task) => {
							Task.Run(LoadOptions);
						});
						break;
				}
			});
		}


		/// <summary>
		/// Every public property of TOptions is a candidate for a remote key.
		/// </summary>
		private PropertyInfo[] GetOptionsFields()
		{
			return typeof(TOptions)
				.GetProperties();
		}

		private void LoadOptions()
		{
			// Keys missing from the remote values keep the defaults (carried over from the current
			// options once there are some).
			var options = SetDefaults();
			var configs = GetOptionsFields();

			foreach (var configEntry in FirebaseConfig.DefaultInstance.AllValues)
			{
				// A property with RemoteConfigAttribute matches on the attribute's Name, any other
				// on its own name. The comparison is case-sensitive and the first match wins.
				var field = configs
					.FirstOrDefault(f =>
					{
						var attribute = (RemoteConfigAttribute[])f.GetCustomAttributes(typeof(RemoteConfigAttribute), false);
						if (attribute.Length == 0)
						{
							return f.Name == configEntry.Key;
						}

						return attribute.First().Name == configEntry.Key;
					});

				// Remote keys with no matching property are skipped.
				if (field == null)
				{
					continue;
				}

				var fieldType = field.PropertyType;
				bool isNullable = false;
			
				// A Nullable property such as int? is parsed like its underlying type.
				if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(Nullable<>))
				{
					isNullable = true;
					fieldType = fieldType.GetGenericArguments()[0];
				}

				if (fieldType == typeof(string))
				{
					field.SetValue(options, configEntry.Value.StringValue, null);
				}
				else if (fieldType == typeof(int))
				{
					// A value that fails to parse leaves the default in place. int uses the
					// current culture, while double and float use the invariant culture, so "0.5"
					// reads as 0.5 on any device locale.
					if (int.TryParse(configEntry.Value.StringValue, out var result))
					{
						field.SetValue(options, result, null);
					}
				}
				else if (fieldType == typeof(double))
				{
					if (double.TryParse(configEntry.Value.StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
					{
						field.SetValue(options, result, null);
					}
				}
				else if (fieldType == typeof(bool))
				{
					// bool.TryParse accepts only "true" or "false" in any letter case, so "1"
					// keeps the default.
					if (bool.TryParse(configEntry.Value.StringValue, out var result))
					{
						field.SetValue(options, result, null);
					}
				}
				else if (fieldType == typeof(float))
				{
					if (float.TryParse(configEntry.Value.StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
					{
						field.SetValue(options, result, null);
					}
				}
				else
				{
					// The throw ends this load before the swap below, so CurrentValue keeps its
					// previous object.
					throw new NotSupportedException(
						string.Format("Specified remote option field type is not supported.\r\nOption: {0}\r\nField: {1}.{2}\r\nField type: {3}",
							typeof(TOptions).Name, typeof(TOptions).Name, field.Name, field.PropertyType));
				}
			}

			// Initialize has already set _options, so each completed load takes this branch and
			// passes the replaced object to OnUpdated.
			if (_options != null)
			{
				var oldValue = _options;
				_options = options;
				_service.Invoke(() => OnUpdated?.Invoke(this, new OptionsUpdateArgs(oldValue)));
			}
			else
			{
				_options = options;
			}
		}

		/// <summary>
		/// Each listed property copies the current RemoteConfig's value, or takes the literal when
		/// there is none yet. On the first call the banner level is 99999, the daily reward level
		/// 15 and the cross-promo value "-1". Unlisted properties such as TestGroup get type
		/// defaults.
		/// </summary>
		private TOptions SetDefaults()
		{
			var current = _options as RemoteConfig;
			var config = new RemoteConfig();

			config.MinLevelForBanner = current?.MinLevelForBanner ?? 99999;
			config.MinGameBetweenAds = current?.MinGameBetweenAds ?? 99999;
			config.MinLevelsForInterstitial = current?.MinLevelsForInterstitial ?? 99999;
			config.MinTimeInterstitialForStart = current?.MinTimeInterstitialForStart ?? 99999;
			config.MinTimeBetweenAds = current?.MinTimeBetweenAds ?? 99999;
			config.LevelsBetweenPrize = current?.LevelsBetweenPrize ?? 99999;
			config.IsMapOnStart = current?.IsMapOnStart ?? 99999;
			config.IsEmoji = current?.IsEmoji ?? 0;
			config.NotificationDelay = current?.NotificationDelay ?? 0;
			config.GroupNumberForPush = current?.GroupNumberForPush ?? 0;
			config.MinLevelForRateUs = current?.MinLevelForRateUs ?? 0;
			config.CrossPromoFeature = current?.CrossPromoFeature ?? "-1";
			config.LevelForDailyReward = current?.LevelForDailyReward ?? 15;
			config.SpecialOffersEnabled = current?.SpecialOffersEnabled ?? false;
			config.SpecialOffersIsIapDisabled = current?.SpecialOffersIsIapDisabled ?? false;
			config.SpecialOffersLevelForOffer = current?.SpecialOffersLevelForOffer ?? 0;

			// If TOptions is not RemoteConfig, a blank TOptions is returned instead.
			if ((object)config is TOptions typed)
			{
				return typed;
			}

			return new TOptions();
		}
	}
}
