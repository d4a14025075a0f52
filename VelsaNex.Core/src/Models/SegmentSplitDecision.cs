namespace VelsaNex.Core.Models;

/// <summary>
/// Represents a dynamic range split operation.
/// </summary>
/// <param name="SourceSegment">The existing slow segment being truncated.</param>
/// <param name="TruncatedEndOffset">The new calculated ending byte offset of the existing segment.</param>
/// <param name="NewSegment">The newly created transient segment to take over part of the remaining range.</param>
public sealed record SegmentSplitDecision(
    DownloadSegment SourceSegment,
    long TruncatedEndOffset,
    DownloadSegment NewSegment
);
