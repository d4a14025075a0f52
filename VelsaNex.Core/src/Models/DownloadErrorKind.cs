namespace VelsaNex.Core.Models;

/// <summary>
/// Classifies the type of error that occurred during a download operation.
/// </summary>
public enum DownloadErrorKind
{
    /// <summary>The error type could not be determined.</summary>
    Unknown = 0,

    /// <summary>A network connectivity issue occured (timeouts, DNS failure, connection reset).</summary>
    Network = 1,

    /// <summary>The storage drive has run out of space during writing.</summary>
    DiskFull = 2,

    /// <summary>The server returned HTTP 401 (Unauthorized) or 407 (Proxy Authentication Required).</summary>
    AuthRequired = 3,

    /// <summary>The resource was not found on the server (HTTP 404 or 410).</summary>
    NotFound = 4,

    /// <summary>The server explicitly refused the request (e.g. HTTP 403).</summary>
    ServerRefused = 5,

    /// <summary>The file on the remote server changed since the download started.</summary>
    FileChanged = 6,

    /// <summary>Checksum mismatch detected during integrity check.</summary>
    ChecksumMismatch = 7,

    /// <summary>The server returned HTTP 429 (Too Many Requests).</summary>
    TooManyRequests = 8,

    /// <summary>The server returned HTTP 503 (Service Unavailable).</summary>
    ServerUnavailable = 9,

    /// <summary>The download was cancelled.</summary>
    Cancelled = 10
}
