/*
 * Reads and writes banner files in a crosspromo folder under the persistent data path. It encodes
 * each file's name from its URL and ETag, and decodes the name back into a CacheEntity. Init must
 * run first, because it creates the folder and sets the path every other method uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Core.Utils.Debug;

namespace Dratenex.CrossPromo.Cache
{
	public class CrossPromoCacheStorage
	{
		#region private constants

		private const string cacheDirectory = "crosspromo";

		#endregion

		#region private fields

		private CacheNameConverter cacheNameConverter;

		private string cachePath;

		#endregion

		public void Init()
		{
			cacheNameConverter = new CacheNameConverter(separatorIndex: 35, prefixLength: 11);

			String cacheDirPath = FsPaths.persistentDataPath + "/" + cacheDirectory;

			// Does nothing when the folder already exists, so Init can run on every start.
			Directory.CreateDirectory(cacheDirPath);

			cachePath = Path.GetFullPath(cacheDirPath);
		}

		public Dictionary<string, CacheEntity> ListCachedEntities()
		{
			string[] filePaths = Directory.GetFiles(cachePath);
			var registry = new Dictionary<string, CacheEntity>(filePaths.Length);

			foreach (var filePath in filePaths)
			{
				CacheEntity cacheEntity = GetCacheEntityFromPath(filePath);
				// Add throws ArgumentException if two files decode to the same id.
				registry.Add(cacheEntity.entityId, cacheEntity);
			}

			return registry;
		}

		/// <returns>created file info</returns>
		public async Task<CacheEntity> CacheStream(string url, string etag, Stream stream)
		{
			String filePath = GetCachedPath(url, etag);
			// Opens with OpenOrCreate and exclusive write access; the last argument makes the
			// stream asynchronous for CopyToAsync.
			using (FileStream fileStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 4096, true))
			{
				await stream.CopyToAsync(fileStream);
			}

			// The returned entity is parsed from the file name just written, not built from the
			// arguments.
			return GetCacheEntityFromPath(filePath);
		}

		public void RemoveEntry(CacheEntity cacheEntity)
		{
			// The entity's id is already the hashed URL, so its own path is removed.
			if (File.Exists(cacheEntity.filePath))
				File.Delete(cacheEntity.filePath);
		}

		public void RemoveEntry(string url, string etag)
		{
			// Uses the same path CacheStream builds, so this deletes the file written for that URL
			// and ETag.
			String filePath = GetCachedPath(url, etag);

			if (File.Exists(filePath))
			{
				Log.Debug($"Removing entry: path = {filePath}");
				File.Delete(filePath);
			}
		}

		private string GetCachedPath(String url, String etag)
		{
			return cachePath + Path.AltDirectorySeparatorChar + cacheNameConverter.Encode(url, etag);
		}

		private static CacheEntity GetCacheEntityFromPath(String filePath)
		{
			String cacheEntry = Path.GetFileNameWithoutExtension(filePath);
			(string urlSha, string eTag) = CacheNameConverter.Default.DecodeUrlAndETag(cacheEntry);
			return new CacheEntity(urlSha, eTag, filePath);
		}
	}
}
