using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for probing download URLs to detect capabilities.
/// </summary>
public interface IUrlProbe
{
    /// <summary>
    /// Probes a URL to detect file size, range support, and checksum headers.
    /// </summary>
    /// <param name="url">The URL to probe.</param>
    /// <param name="options">Optional download options that may include authentication headers, proxy, and TLS settings.</param>
    /// <param name="cancellationToken">A token to cancel the probe operation.</param>
    /// <returns>A probe result containing detected metadata.</returns>
    Task<ProbeResult> ProbeAsync(Uri url, DownloadOptions? options = null, CancellationToken cancellationToken = default);
}
