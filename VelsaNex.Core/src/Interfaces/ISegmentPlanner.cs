using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for planning download segments.
/// </summary>
public interface ISegmentPlanner
{
    /// <summary>
    /// Plans segments for a download based on file size and requested connection count.
    /// </summary>
    /// <param name="totalBytes">The total file size in bytes. Must be greater than zero.</param>
    /// <param name="requestedConnections">The requested number of connections. If null, uses default planning policy.</param>
    /// <returns>A list of segments covering the entire file range.</returns>
    IReadOnlyList<DownloadSegment> PlanSegments(long totalBytes, int? requestedConnections = null);
}
