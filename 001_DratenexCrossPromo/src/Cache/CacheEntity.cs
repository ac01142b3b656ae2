/*
 * Immutable record of one cached file: the id and ETag decoded from its name, and its full path.
 */
using System;

namespace Dratenex.CrossPromo.Cache
{
	public class CacheEntity
	{
		public readonly string entityId;

		public readonly string eTag;

		public readonly String filePath;

		public CacheEntity(string entityId, string eTag, string filePath)
		{
			this.entityId = entityId;
			this.eTag = eTag;
			this.filePath = filePath;
		}
	}
}
