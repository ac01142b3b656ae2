/*
 * Exposes a string id that GetSegment compares exactly, case-sensitively, against the current
 * segment.
 */
namespace Dratenex.RemoteConfig.Segmentation
{
    public interface ISegmentable
    {
        string SegmentId { get; }
    }
}
