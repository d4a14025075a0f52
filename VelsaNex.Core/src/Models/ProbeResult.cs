using System.Net;

namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the immutable capabilities and server metadata discovered during the preflight probe phase.
/// </summary>
public sealed record ProbeResult
{
    /// <summary>
    /// Gets the original URL requested by the client.
    /// </summary>
    public required Uri OriginalUrl { get; init; }

    /// <summary>
    /// Gets the final destination URL after following HTTP redirects.
    /// </summary>
    public required Uri FinalUrl { get; init; }

    /// <summary>
    /// Gets the terminal HTTP status code returned by the server.
    /// Expected values: 200 (OK) or 206 (Partial Content).
    /// </summary>
    public required HttpStatusCode StatusCode { get; init; }

    /// <summary>
    /// Gets the total size of the file in bytes, or <c>null</c> if the server chunks content dynamically.
    /// </summary>
    public long? ContentLength { get; init; }

    /// <summary>
    /// Gets a value indicating whether the server supports ranged requests (HTTP 206 Partial Content).
    /// </summary>
    public bool SupportsRange { get; init; }

    /// <summary>
    /// Gets the HTTP ETag header value, used for resuming and integrity verification.
    /// </summary>
    public string? ETag { get; init; }

    /// <summary>
    /// Gets the HTTP Last-Modified timestamp, used for resuming validation.
    /// </summary>
    public DateTimeOffset? LastModified { get; init; }

    /// <summary>
    /// Gets the suggested filename from the Content-Disposition header, if present.
    /// </summary>
    public string? ContentDispositionFileName { get; init; }

    /// <summary>
    /// Gets the content type of the resource.
    /// </summary>
    public string? ContentType { get; init; }

    /// <summary>
    /// Gets all response headers from the HTTP probe response.
    /// </summary>
    public IReadOnlyDictionary<string, IEnumerable<string>> Headers { get; init; } = new Dictionary<string, IEnumerable<string>>(StringComparer.OrdinalIgnoreCase);
}
