using VelsaNex.Core.Models;

namespace VelsaNex.Core.Exceptions;

/// <summary>
/// Represents an exception thrown when available disk space is critically low.
/// </summary>
public sealed class DiskFullException : DownloadException
{
    /// <summary>
    /// Gets the amount of bytes required to write.
    /// </summary>
    public long RequiredBytes { get; }

    /// <summary>
    /// Gets the amount of bytes actually available on disk.
    /// </summary>
    public long AvailableBytes { get; }

    /// <summary>
    /// Gets the path where space was checked.
    /// </summary>
    public string DestinationPath { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="DiskFullException"/> class.
    /// </summary>
    public DiskFullException(string destinationPath, long requiredBytes, long availableBytes)
        : base($"Insufficient disk space on '{destinationPath}'. Required: {requiredBytes:N0} bytes, Available: {availableBytes:N0} bytes.", DownloadErrorKind.DiskFull)
    {
        // The message formats sizes with N0, e.g. 1048576 renders as "1,048,576" under an en-US
        // culture, so its text depends on the current culture.
        DestinationPath = destinationPath;
        RequiredBytes = requiredBytes;
        AvailableBytes = availableBytes;
    }
}
