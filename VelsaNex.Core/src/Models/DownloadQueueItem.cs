namespace VelsaNex.Core.Models;

/// <summary>
/// Represents a download held in the queue.
/// </summary>
public sealed class DownloadQueueItem
{
    /// <summary>
    /// Gets the unique identifier of the item.
    /// </summary>
    public required Guid Id { get; init; }

    /// <summary>
    /// Gets the URL to download.
    /// </summary>
    public required Uri Url { get; init; }

    /// <summary>
    /// Gets the options of the download.
    /// </summary>
    public required DownloadOptions Options { get; init; }

    /// <summary>
    /// Gets the priority of the item.
    /// </summary>
    public QueuePriority Priority { get; init; }

    /// <summary>
    /// Gets the status of the item.
    /// </summary>
    public QueueItemStatus Status { get; init; }

    /// <summary>
    /// Gets the time the item was enqueued.
    /// </summary>
    public DateTimeOffset EnqueuedAt { get; init; }

    /// <summary>
    /// Gets the time the download started, if it has.
    /// </summary>
    public DateTimeOffset? StartedAt { get; init; }

    /// <summary>
    /// Gets the time the download completed, if it has.
    /// </summary>
    public DateTimeOffset? CompletedAt { get; init; }

    /// <summary>
    /// Gets the latest progress of the download, if any.
    /// </summary>
    public DownloadProgressSnapshot? Progress { get; init; }

    /// <summary>
    /// Gets the message of the last error, if any.
    /// </summary>
    public string? ErrorMessage { get; init; }

    /// <summary>
    /// Restores an item from its persisted values.
    /// </summary>
    public static DownloadQueueItem FromStorage(
        Guid id,
        Uri url,
        DownloadOptions options,
        QueuePriority priority,
        QueueItemStatus status,
        DateTimeOffset enqueuedAt,
        DateTimeOffset? startedAt,
        DateTimeOffset? completedAt,
        DownloadProgressSnapshot? progress,
        string? errorMessage)
    {
        return new DownloadQueueItem
        {
            Id = id,
            Url = url,
            Options = options,
            Priority = priority,
            Status = status,
            EnqueuedAt = enqueuedAt,
            StartedAt = startedAt,
            CompletedAt = completedAt,
            Progress = progress,
            ErrorMessage = errorMessage
        };
    }
}
