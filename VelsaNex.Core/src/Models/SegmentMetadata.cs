namespace VelsaNex.Core.Models;

/// <summary>
/// Represents persisted metadata for an individual download segment.
/// This is run-time mutable state serialized to the resume database.
/// </summary>
public sealed record SegmentMetadata
{
    /// <summary>
    /// Gets the unique identifier of this segment.
    /// </summary>
    public required int Id { get; init; }

    /// <summary>
    /// Gets the starting byte offset in the target file.
    /// </summary>
    public required long StartOffset { get; init; }

    /// <summary>
    /// Gets the maximum ending byte offset in the target file (inclusive).
    /// </summary>
    public required long EndOffset { get; init; }

    /// <summary>
    /// Gets the total number of bytes downloaded for this segment so far.
    /// </summary>
    public required long BytesDownloaded { get; init; }

    /// <summary>
    /// Gets the current lifecycle state of this segment.
    /// </summary>
    public required SegmentState State { get; init; }
}
