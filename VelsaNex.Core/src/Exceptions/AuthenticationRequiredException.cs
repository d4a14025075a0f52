using System.Net;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Exceptions;

/// <summary>
/// Represents an exception thrown when a target resource requires authentication or authorization
/// (HTTP 401 Unauthorized or HTTP 403 Forbidden).
/// </summary>
public sealed class AuthenticationRequiredException : DownloadException
{
    /// <summary>
    /// Gets the actual HTTP status code received from the remote server.
    /// </summary>
    public HttpStatusCode StatusCode { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AuthenticationRequiredException"/> class.
    /// </summary>
    public AuthenticationRequiredException(string message, HttpStatusCode statusCode)
        : base(message, DownloadErrorKind.AuthRequired)
    {
        // The status is kept apart from the fixed AuthRequired kind so handlers can tell a 401
        // from a 403; the constructor accepts any status code without checking.
        StatusCode = statusCode;
    }
}
