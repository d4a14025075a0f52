using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for downloading files using segment parallelism and resumable downloads.
/// </summary>
public interface IDownloadEngine
{
    /// <summary>
    /// Starts downloading the file from the specified URL.
    /// </summary>
    /// <param name="url">The URL of the file to download.</param>
    /// <param name="options">Options for the download operation.</param>
    /// <param name="progress">Optional progress reporter that receives progress updates.</param>
    /// <param name="cancellationToken">A token to cancel the download operation.</param>
    /// <returns>A task that represents the download operation.</returns>
    Task<DownloadResult> DownloadAsync(
        Uri url,
        DownloadOptions? options = null,
        IProgress<DownloadProgressSnapshot>? progress = null,
        CancellationToken cancellationToken = default);
}
