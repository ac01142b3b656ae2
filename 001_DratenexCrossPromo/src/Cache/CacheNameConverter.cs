namespace Dratenex.CrossPromo.Cache
{
    /// <summary>
    /// Both methods always return null whatever the input.
    /// </summary>
    public class CacheNameConverter
    {
        public string Encode(string value)
        {
            return null;
        }

        public string Decode(string value)
        {
            return null;
        }
    }
}
