namespace VelsaNex.Core.Models;

/// <summary>
/// Represents a point-in-time snapshot of a whole download's progress.
/// </summary>
public sealed record DownloadProgressSnapshot
{
    /// <summary>
    /// Gets the number of bytes downloaded so far across all segments.
    /// </summary>
    public long BytesDownloaded { get; init; }

    /// <summary>
    /// Gets the total size of the file in bytes, or <c>null</c> if unknown.
    /// </summary>
    public long? TotalBytes { get; init; }

    /// <summary>
    /// Gets the state of the download.
    /// </summary>
    public DownloadState State { get; init; }

    /// <summary>
    /// Gets the snapshots of the individual segments, if any.
    /// </summary>
    public IReadOnlyList<SegmentProgressSnapshot>? Segments { get; init; }
}
