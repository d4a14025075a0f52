namespace VelsaNex.Core.Models;

/// <summary>
/// Represents features that may be gated by plan or license.
/// </summary>
public enum Feature
{
    /// <summary>
    /// Maximum connections up to 32.
    /// </summary>
    MaxConnections32,

    /// <summary>
    /// Intelligent dynamic segment splitting.
    /// </summary>
    DynamicSegmentSplitting,

    /// <summary>
    /// Per-download speed limits.
    /// </summary>
    PerDownloadSpeedLimit
}
