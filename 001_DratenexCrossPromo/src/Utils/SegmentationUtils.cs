using System.Collections.Generic;
using System.Linq;
using Dratenex.RemoteConfig.Segmentation;

namespace Dratenex.CrossPromo.Utils
{
    public static class SegmentationUtils
    {
        /// <summary>
        /// The audience segment of this player; set by the game (e.g. from its test group).
        /// </summary>
        public static string CurrentSegment;

        /// <summary>
        /// The variant for the current segment; with no variant for it, the first one.
        /// </summary>
        public static R SegmentedValue<R>(this IEnumerable<R> segments) where R : class, ISegmentable
        {
            return segments.GetSegment(CurrentSegment) ?? segments.FirstOrDefault();
        }
    }
}
