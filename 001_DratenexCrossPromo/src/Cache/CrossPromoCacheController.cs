using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Core.Resources;
using Core.Utils;
using Core.Utils.Debug;
using Dratenex.CrossPromo.Data;
using UnityEngine;

namespace Dratenex.CrossPromo.Cache
{
	/// <summary>
	/// Keeps banner files for promoted games on disk, keyed by the id of their URL (as the files are
	/// named), and raises OnCacheUpdated with a file path whenever an entry is added or removed.
	/// </summary>
	public class CrossPromoCacheController
	{
		#region consts

		private const int asyncThreshold = 3;

		#endregion

		#region public fields

		/// <summary>
		/// Starts with an empty delegate so it can be invoked without a null check when no listener
		/// is attached.
		/// </summary>
		public event Action<string> OnCacheUpdated = delegate { };

		#endregion

		#region private fields

		private bool isInitialized;
		private object initLock = new object();
		private CrossPromoCacheStorage cacheStorage;
		private Dictionary<string, CacheEntity> cacheRegistry;
		private Task downloadQueue;

		#endregion

		public async Task InitAsync(CrossPromoCachePrimer cachePrimer)
		{
			// The flag is set under the lock before any work, so a second or concurrent call
			// returns at once and never re-initializes storage.
			lock (initLock)
			{
				if (isInitialized)
					return;

				isInitialized = true;
			}

			cacheStorage = new CrossPromoCacheStorage();
			cacheStorage.Init();

			WarmUp(cachePrimer);
		}

		/// <summary>
		/// InitAsync loads the registry and starts the downloads before it returns; awaiting the
		/// controller waits for those downloads (at once before InitAsync).
		/// </summary>
		public TaskAwaiter GetAwaiter()
		{
			return (downloadQueue ?? Task.CompletedTask).GetAwaiter();
		}

		/// <summary>
		/// Whether the cache holds a file for this key (a URL); false before InitAsync.
		/// </summary>
		public bool HasCachedVersion(string key)
		{
			return cacheRegistry != null && cacheRegistry.ContainsKey(Key(key));
		}

		/// <summary>
		/// Returns null when the URL has no cached file yet; valid only after InitAsync has filled
		/// the registry.
		/// </summary>
		public string GetFromCache(string bannerUrl)
		{
			return cacheRegistry.TryGetValue(Key(bannerUrl), out var entity) ? entity.filePath : null;
		}

		private static string Key(string url)
		{
			return CacheNameConverter.Default.EncodeUrl(url);
		}

		private void WarmUp(CrossPromoCachePrimer cachePrimer)
		{
			// The registry must be loaded before downloads start, since DownloadFileAsync compares
			// against it.
			cacheRegistry = cacheStorage.ListCachedEntities();

#pragma warning disable 4014
			// The configured message URL is downloaded too but is not in the keep set passed to
			// RemoveObsoleteEntities below.
			downloadQueue = ScheduleDownloadQueue(new List<string>(cachePrimer.Items.Append(ResourceLoader.Config.GetString("cross_promo_msg"))));
#pragma warning restore 4014

			// Runs without waiting for the downloads, so only entries present at startup that are
			// not primer items get deleted.
			RemoveObsoleteEntities(cachePrimer.Items);
		}

		private async Task ScheduleDownloadQueue(List<string> urls)
		{
			List<Task> tasks = new List<Task>(urls.Count);
			// The first URL goes through DownloadToCacheAsync, which notifies listeners; the rest
			// download quietly.
			if (urls.Count > 0)
				tasks.Add(DownloadToCacheAsync(urls[0]));

			for (int i = 1; i < urls.Count; i++)
				tasks.Add(DownloadFileAsync(urls[i], null));

			await Task.WhenAll(tasks);
		}

		private void RemoveObsoleteEntities(IEnumerable<string> excludeUrls)
		{
			// A null list counts as empty, so every cached entry is removed.
			var excluded = new HashSet<string>((excludeUrls ?? new string[0]).Select(Key));

			// Iterates over a copy of the keys because entries are removed from the registry
			// inside the loop.
			foreach (string obsoleteKey in new List<string>(cacheRegistry.Keys))
			{
				if (excluded.Contains(obsoleteKey))
					continue;

				var cacheEntity = cacheRegistry[obsoleteKey];
				cacheStorage.RemoveEntry(cacheEntity);
				cacheRegistry.Remove(obsoleteKey);

				OnCacheUpdated(cacheEntity.filePath);

				Log.Debug($"Cache entry {obsoleteKey} removed");
			}
		}

		private async Task DownloadToCacheAsync(string url)
		{
			await DownloadFileAsync(url, null);
			OnCacheUpdated(GetFromCache(url));
		}

		/// <param name="etag">the server's current ETag; null asks the server for it</param>
		private async Task DownloadFileAsync(string url, string etag)
		{
			etag = etag ?? await ServerETagAsync(url);
			if (cacheRegistry.TryGetValue(Key(url), out var existingCacheRecord))
			{
				// if there is a newer file cashed -> remove the old one
				if (!string.Equals(etag, existingCacheRecord.eTag))
				{
					cacheStorage.RemoveEntry(existingCacheRecord);
				}
				else
				{
					Log.Debug($"File {url} is not changed on server");

					return;
				}
			}

			Log.Debug($"Storing new version of file {url}");

			// downloading new file
			try
			{
				var request = (HttpWebRequest) WebRequest.Create(url);

				WebResponse response = await request.GetResponseAsync();

				var httpResponse = (HttpWebResponse) response;

				await CacheResponseAsync(url, httpResponse);
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed; the old file is already deleted, so the URL
				// stays without a usable cache file.
				Log.Error($"Error downloading file from {url} on new version check: " + e.Message);
			}
		}

		/// <summary>
		/// The ETag the server gives the URL now (a HEAD request, no body). When the server cannot
		/// be asked, the cached file's ETag, so an offline start keeps the file it has.
		/// </summary>
		private async Task<string> ServerETagAsync(string url)
		{
			try
			{
				var request = (HttpWebRequest) WebRequest.Create(url);
				request.Method = "HEAD";
				using (var response = await request.GetResponseAsync())
					return response.Headers[HttpResponseHeader.ETag];
			}
			catch (Exception e)
			{
				Log.Debug($"No ETag of {url} from the server: {e.Message}");
				return cacheRegistry.TryGetValue(Key(url), out var cached) ? cached.eTag : null;
			}
		}

		private async Task CacheResponseAsync(string url, HttpWebResponse httpResponse)
		{
			Log.Debug($"Caching {url} ...");

			using (httpResponse)
			{
				using (Stream stream = httpResponse.GetResponseStream())
				{
					// A missing stream leaves the registry unchanged for this URL.
					if (ReferenceEquals(null, stream))
						return;

					// The server's ETag becomes part of the file name, so a changed file gets a
					// new path.
					var etagValue = httpResponse.Headers[HttpResponseHeader.ETag];
					cacheRegistry[Key(url)] = await cacheStorage.CacheStream(url, etagValue, stream);

					Log.Debug($"Added new cache file: {cacheRegistry[Key(url)].filePath}");
				}
			}
		}
	}
}
