namespace VelsaNex.Core.Models;

/// <summary>
/// Represents a point-in-time snapshot of a segment's progress, used for emitting individual segment events.
/// </summary>
public sealed record SegmentProgressSnapshot
{
    /// <summary>
    /// Gets the unique segment identifier.
    /// </summary>
    public required int Id { get; init; }

    /// <summary>
    /// Gets the segment starting offset.
    /// </summary>
    public required long StartOffset { get; init; }

    /// <summary>
    /// Gets the segment ending offset (inclusive).
    /// </summary>
    public required long EndOffset { get; init; }

    /// <summary>
    /// Gets the number of bytes downloaded so far.
    /// </summary>
    public required long BytesDownloaded { get; init; }

    /// <summary>
    /// Gets the segment total capacity size.
    /// </summary>
    public required long TotalBytes { get; init; }

    /// <summary>
    /// Gets the percentage completion (0.0 to 100.0).
    /// </summary>
    public required double ProgressPercentage { get; init; }

    /// <summary>
    /// Gets the segment lifecycle state.
    /// </summary>
    public required SegmentState State { get; init; }
}
