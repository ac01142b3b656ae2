using System.Collections.Generic;
using System.Linq;

namespace Dratenex.RemoteConfig.Segmentation
{
    /// <summary>
    /// The enumerable is read lazily here, so a deferred query is evaluated on each call.
    /// </summary>
    public static class SegmentationExtensions
    {
        /// <summary>
        /// Return specific segment (which must be contained within IEnumerable)
        /// whose id matches the current segment, or the default value, if nothing is matching.
        /// This extension can be either used with explicit provided array of all possible segments,
        /// or with extra logic for segments retrieval. (f.e. using reflection for all potential classes with specific interface)
        /// </summary>
        /// <param name="segments">all possible segments</param>
        /// <param name="currentSegment">currently used segment</param>
        /// <typeparam name="R">must be a successor from ISegmentable interface</typeparam>
        /// <returns>specific segment object</returns>
        public static R GetSegment<R>(this IEnumerable<R> segments, string currentSegment) where R : ISegmentable
        {
            // Comparison is ordinal and case-sensitive; a null currentSegment matches only
            // segments whose id is null. When several segments share the id, the first in
            // enumeration order wins, and with no match the result is default(R), which is null
            // for reference types.
            return segments.Where(c => c.SegmentId == currentSegment).FirstOrDefault();
        }
    }
}
