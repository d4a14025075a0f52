namespace VelsaNex.Core.Models;

/// <summary>
/// Final outcome of a multi-threaded download operation.
/// </summary>
public sealed record DownloadResult
{
    /// <summary>
    /// Gets the persisted destination file path.
    /// </summary>
    public required string DestinationFilePath { get; init; }

    /// <summary>
    /// Gets the final byte count persisted to disk across all segments.
    /// </summary>
    public required long TotalBytesDownloaded { get; init; }

    /// <summary>
    /// Gets the server probe captured before the download began.
    /// </summary>
    public required ProbeResult Probe { get; init; }

    /// <summary>
    /// Gets the total elapsed time for the download.
    /// </summary>
    public required TimeSpan Duration { get; init; }

    /// <summary>
    /// Gets the average throughput in bytes per second.
    /// </summary>
    public double AverageBytesPerSecond =>
        Duration.TotalSeconds > 0d
            ? TotalBytesDownloaded / Duration.TotalSeconds
            : TotalBytesDownloaded;
}
