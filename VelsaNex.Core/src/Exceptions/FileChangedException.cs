using VelsaNex.Core.Models;

namespace VelsaNex.Core.Exceptions;

/// <summary>
/// Represents an exception that is thrown when a remote file has changed between requests.
/// </summary>
public sealed class FileChangedException : DownloadException
{
    /// <summary>
    /// Gets the ETag of the original file.
    /// </summary>
    public string? OriginalETag { get; }

    /// <summary>
    /// Gets the new ETag of the changed file.
    /// </summary>
    public string? NewETag { get; }

    /// <summary>
    /// Gets the last modified time of the original file.
    /// </summary>
    public DateTimeOffset? OriginalLastModified { get; }

    /// <summary>
    /// Gets the last modified time of the changed file.
    /// </summary>
    public DateTimeOffset? NewLastModified { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileChangedException"/> class.
    /// </summary>
    /// <param name="message">The error message.</param>
    /// <param name="originalETag">The ETag of the original file.</param>
    /// <param name="newETag">The ETag of the changed file.</param>
    /// <param name="originalLastModified">The last modified time of the original file.</param>
    /// <param name="newLastModified">The last modified time of the changed file.</param>
    public FileChangedException(
        string message,
        string? originalETag = null,
        string? newETag = null,
        DateTimeOffset? originalLastModified = null,
        DateTimeOffset? newLastModified = null)
        : base(message, DownloadErrorKind.FileChanged)
    {
        // Either pair may be null, since a server can send an ETag, a Last-Modified date, both or
        // neither. The error kind is always FileChanged, so callers can tell what changed only
        // from these four values.
        OriginalETag = originalETag;
        NewETag = newETag;
        OriginalLastModified = originalLastModified;
        NewLastModified = newLastModified;
    }
}
