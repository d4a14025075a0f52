namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the current state of a download segment.
/// </summary>
public enum SegmentState
{
    /// <summary>Segment has not been started yet.</summary>
    Pending = 0,

    /// <summary>Segment is currently downloading.</summary>
    Downloading = 1,

    /// <summary>Segment has completed successfully.</summary>
    Completed = 2,

    /// <summary>Segment has failed and may be retried.</summary>
    Failed = 3,

    /// <summary>Segment has been canceled by the user or system.</summary>
    Canceled = 4
}
