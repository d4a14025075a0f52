using VelsaNex.Core.Models;

namespace VelsaNex.Core.Exceptions;

/// <summary>
/// The base exception class for download-related operational failures.
/// </summary>
public class DownloadException : Exception
{
    /// <summary>
    /// Gets the operational error classification for this exception.
    /// </summary>
    public DownloadErrorKind ErrorKind { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DownloadException"/> class.
    /// </summary>
    public DownloadException(string message, DownloadErrorKind errorKind = DownloadErrorKind.Unknown)
        : base(message)
    {
        // ErrorKind defaults to Unknown when omitted, so callers must pass a kind explicitly for
        // anything that should be classified.
        ErrorKind = errorKind;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DownloadException"/> class with a specified inner exception.
    /// </summary>
    public DownloadException(string message, Exception innerException, DownloadErrorKind errorKind = DownloadErrorKind.Unknown)
        : base(message, innerException)
    {
        // This overload keeps the original failure as InnerException, so its stack trace and type
        // are preserved for logging and retry classification.
        ErrorKind = errorKind;
    }
}
