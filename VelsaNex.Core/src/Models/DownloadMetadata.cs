namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the metadata stored for resuming a download.
/// </summary>
public sealed record DownloadMetadata;
