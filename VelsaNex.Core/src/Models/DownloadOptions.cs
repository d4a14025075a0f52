using System.Net;

namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the caller's settings for a single download: where it goes and how its requests are sent.
/// </summary>
public sealed record DownloadOptions
{
    /// <summary>
    /// Gets the file name to save as, or <c>null</c> to derive it from the URL.
    /// </summary>
    public string? TargetFileName { get; init; }

    /// <summary>
    /// Gets the directory the file is saved into, or <c>null</c> for the working directory.
    /// </summary>
    public string? DestinationDirectory { get; init; }

    /// <summary>
    /// Gets the checksum the finished file is expected to match, if any.
    /// </summary>
    public ChecksumInfo? ExpectedChecksum { get; init; }

    /// <summary>
    /// Gets the proxy that requests are sent through, if any.
    /// </summary>
    public IWebProxy? Proxy { get; init; }

    /// <summary>
    /// Gets the cookies sent with requests, if any.
    /// </summary>
    public CookieContainer? Cookies { get; init; }

    /// <summary>
    /// Gets the credentials used to authenticate with the server, if any.
    /// </summary>
    public ICredentials? Credentials { get; init; }

    /// <summary>
    /// Gets the request timeout, or <c>null</c> for the default.
    /// </summary>
    public TimeSpan? Timeout { get; init; }

    /// <summary>
    /// Gets the User-Agent header value, or <c>null</c> for the default one.
    /// </summary>
    public string? UserAgent { get; init; }

    /// <summary>
    /// Gets the Referer header value, if any.
    /// </summary>
    public Uri? Referer { get; init; }

    /// <summary>
    /// Gets additional request headers as name/value pairs, if any.
    /// </summary>
    public IReadOnlyDictionary<string, string>? Headers { get; init; }
}
