using VelsaNex.Core.Models;

namespace VelsaNex.Data.Models;

/// <summary>
/// Represents the stored progress of one segment of a download.
/// </summary>
public sealed record SegmentRecord
{
    /// <summary>
    /// Gets the identifier of the download the segment belongs to.
    /// </summary>
    public Guid DownloadId { get; init; }

    /// <summary>
    /// Gets the segment's identifier within its download.
    /// </summary>
    public int SegmentIndex { get; init; }

    /// <summary>
    /// Gets the segment's starting byte offset.
    /// </summary>
    public long StartOffset { get; init; }

    /// <summary>
    /// Gets the segment's ending byte offset (inclusive).
    /// </summary>
    public long EndOffset { get; init; }

    /// <summary>
    /// Gets the number of bytes downloaded for the segment.
    /// </summary>
    public long DownloadedBytes { get; init; }

    /// <summary>
    /// Gets the segment's state.
    /// </summary>
    public SegmentState State { get; init; }
}
