using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for dynamic segment splitting to optimize parallelism.
/// </summary>
public interface IDynamicSegmentSplitter
{
    /// <summary>
    /// Attempts to split an existing segment into two new segments.
    /// </summary>
    /// <param name="allSegments">The current list of all segments.</param>
    /// <param name="maxConnections">The maximum number of concurrent connections.</param>
    /// <param name="minSegmentSize">The minimum size for a segment to be eligible for splitting.</param>
    /// <returns>The split decision if a split should be performed, or null otherwise.</returns>
    SegmentSplitDecision? TrySplit(IReadOnlyList<DownloadSegment> allSegments, int maxConnections, long minSegmentSize = 262144L);
}
