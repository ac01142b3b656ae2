using System;
using System.Security.Cryptography;
using System.Text;

namespace Dratenex.CrossPromo.Cache
{
    /// <summary>
    /// Names a cached file "crosspromo_" + id of the URL + "_" + ETag. The id is a fixed-length,
    /// file-name-safe hash of the URL (the first characters of its URL-safe Base64 SHA-256) that
    /// ends where the separator stands; the ETag after it is URL-safe Base64 too, so any ETag
    /// (quotes, "W/", dots) gives a valid name and decodes back unchanged.
    /// </summary>
    public class CacheNameConverter
    {
        private const string Prefix = "crosspromo_";
        private const char Separator = '_';

        public static CacheNameConverter Default { get; } = new CacheNameConverter(separatorIndex: 35, prefixLength: 11);

        private readonly int separatorIndex;
        private readonly int prefixLength;

        public CacheNameConverter(int separatorIndex, int prefixLength)
        {
            this.separatorIndex = separatorIndex;
            this.prefixLength = prefixLength;
        }

        /// <summary>
        /// File-name-safe form of a value (URL-safe Base64 of its UTF-8 bytes); null gives "".
        /// </summary>
        public string Encode(string value)
        {
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? ""));
            return base64.Replace('+', '-').Replace('/', '_');
        }

        public string Decode(string value)
        {
            var base64 = value.Replace('-', '+').Replace('_', '/');
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>
        /// The id under which a URL's file is cached (the part of the name between prefix and
        /// separator).
        /// </summary>
        public string EncodeUrl(string url)
        {
            using (var sha = SHA256.Create())
            {
                var hash = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(url ?? "")));
                return hash.Replace('+', '-').Replace('/', '_').Substring(0, separatorIndex - prefixLength);
            }
        }

        public string Encode(string url, string etag)
        {
            return Prefix.Substring(0, prefixLength) + EncodeUrl(url) + Separator + Encode(etag);
        }

        /// <summary>
        /// The URL id and the ETag from a file name made by Encode (without extension).
        /// </summary>
        public (string urlSha, string eTag) DecodeUrlAndETag(string fileNameWithoutExt)
        {
            return (fileNameWithoutExt.Substring(prefixLength, separatorIndex - prefixLength),
                Decode(fileNameWithoutExt.Substring(separatorIndex + 1)));
        }
    }
}
