using Microsoft.Win32.SafeHandles;
using System.Net.Http;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for downloading individual byte range segments.
/// </summary>
public interface ISegmentWorker
{
    /// <summary>
    /// Downloads a specific segment range.
    /// </summary>
    /// <param name="client">The HTTP client to use.</param>
    /// <param name="url">The URL to download from.</param>
    /// <param name="segment">The segment to download.</param>
    /// <param name="fileHandle">The shared file handle to write to.</param>
    /// <param name="options">Download options.</param>
    /// <param name="speedLimiter">Optional speed limiter.</param>
    /// <param name="onBytesWritten">Callback invoked with the number of bytes written as they are committed to disk.</param>
    /// <param name="retryPolicy">Optional retry policy.</param>
    /// <param name="onErrorOccurred">Optional callback invoked when a retryable error occurs with the classified error kind.</param>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    Task ExecuteAsync(
        HttpClient client,
        Uri url,
        DownloadSegment segment,
        SafeFileHandle fileHandle,
        DownloadOptions options,
        ISpeedLimiter? speedLimiter = null,
        Action<long>? onBytesWritten = null,
        IRetryPolicy? retryPolicy = null,
        Action<DownloadErrorKind>? onErrorOccurred = null,
        CancellationToken cancellationToken = default);
}
