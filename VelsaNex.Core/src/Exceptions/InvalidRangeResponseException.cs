using System.Net;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Exceptions;

/// <summary>
/// Represents an exception when server returns a response that doesn't match the requested byte range.
/// </summary>
public sealed class InvalidRangeResponseException : DownloadException
{
    /// <summary>
    /// Gets the HTTP status code returned by the server.
    /// </summary>
    public HttpStatusCode StatusCode { get; }

    /// <summary>
    /// Gets the Content-Range header value, if present.
    /// </summary>
    public string? ContentRangeHeader { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidRangeResponseException"/> class.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="statusCode">The HTTP status code.</param>
    /// <param name="contentRangeHeader">The Content-Range header.</param>
    public InvalidRangeResponseException(string message, HttpStatusCode statusCode, string? contentRangeHeader = null)
        : base(message, MapStatusCodeToErrorKind(statusCode))
    {
        // The error kind comes from the status code alone. The Content-Range header is kept only
        // so callers can see it and plays no part in the classification.
        StatusCode = statusCode;
        ContentRangeHeader = contentRangeHeader;
    }

    /// <summary>
    /// Any status not listed here maps to Network, including 200 OK, which a server sends when it
    /// ignores the range. So a bad range reply is treated as a network fault, not as refused or
    /// missing.
    /// </summary>
    private static DownloadErrorKind MapStatusCodeToErrorKind(HttpStatusCode statusCode)
    {
        // Unauthorized and ProxyAuthenticationRequired both map to AuthRequired, and NotFound and
        // Gone both map to NotFound. Forbidden alone maps to ServerRefused.
        return statusCode switch
        {
            HttpStatusCode.TooManyRequests => DownloadErrorKind.TooManyRequests,
            HttpStatusCode.ServiceUnavailable => DownloadErrorKind.ServerUnavailable,
            HttpStatusCode.Unauthorized or HttpStatusCode.ProxyAuthenticationRequired => DownloadErrorKind.AuthRequired,
            HttpStatusCode.Forbidden => DownloadErrorKind.ServerRefused,
            HttpStatusCode.NotFound or HttpStatusCode.Gone => DownloadErrorKind.NotFound,
            _ => DownloadErrorKind.Network
        };
    }
}
