using VelsaNex.Core.Models;

namespace VelsaNex.Data.Models;

/// <summary>
/// Represents a download as it is stored in the database.
/// </summary>
public sealed record DownloadRecord
{
    /// <summary>
    /// Gets the identifier of the download.
    /// </summary>
    public Guid Id { get; init; }

    /// <summary>
    /// Gets the URL that was requested.
    /// </summary>
    public required Uri Url { get; init; }

    /// <summary>
    /// Gets the URL after redirects.
    /// </summary>
    public required Uri FinalUrl { get; init; }

    /// <summary>
    /// Gets the directory the file is saved into.
    /// </summary>
    public required string DestinationDirectory { get; init; }

    /// <summary>
    /// Gets the file name.
    /// </summary>
    public required string FileName { get; init; }

    /// <summary>
    /// Gets the full path of the target file.
    /// </summary>
    public required string TargetFilePath { get; init; }

    /// <summary>
    /// Gets the total size in bytes, or <c>null</c> if unknown.
    /// </summary>
    public long? TotalBytes { get; init; }

    /// <summary>
    /// Gets the number of bytes downloaded so far.
    /// </summary>
    public long DownloadedBytes { get; init; }

    /// <summary>
    /// Gets the queue status of the download.
    /// </summary>
    public QueueItemStatus Status { get; init; }

    /// <summary>
    /// Gets the file's category.
    /// </summary>
    public FileCategory Category { get; init; }

    /// <summary>
    /// Gets the queue priority of the download.
    /// </summary>
    public QueuePriority Priority { get; init; }

    /// <summary>
    /// Gets the expected checksum, if any.
    /// </summary>
    public string? ExpectedHash { get; init; }

    /// <summary>
    /// Gets the name of the checksum algorithm, if any.
    /// </summary>
    public string? HashAlgorithm { get; init; }

    /// <summary>
    /// Gets the time the download was created.
    /// </summary>
    public DateTimeOffset CreatedAt { get; init; }

    /// <summary>
    /// Gets the time the record was last updated.
    /// </summary>
    public DateTimeOffset UpdatedAt { get; init; }

    /// <summary>
    /// Gets the time the download completed, if it has.
    /// </summary>
    public DateTimeOffset? CompletedAt { get; init; }

    /// <summary>
    /// Gets the message of the last error, if any.
    /// </summary>
    public string? ErrorMessage { get; init; }
}
