using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for managing download queues with scheduling and concurrency control.
/// </summary>
public interface IQueueManager
{
    /// <summary>
    /// Gets or sets the maximum number of concurrent downloads.
    /// </summary>
    int MaxConcurrentDownloads { get; set; }

    /// <summary>
    /// Gets the number of active downloads.
    /// </summary>
    int ActiveDownloadCount { get; }

    /// <summary>
    /// Occurs when a new item is added to the queue.
    /// </summary>
    event EventHandler<DownloadQueueItem> ItemEnqueued;

    /// <summary>
    /// Occurs when an item's state changes.
    /// </summary>
    event EventHandler<QueueItemStateChangedEventArgs> ItemStateChanged;

    /// <summary>
    /// Occurs when an item's progress updates.
    /// </summary>
    event EventHandler<QueueItemProgressEventArgs> ItemProgressUpdated;

    /// <summary>
    /// Gets all items in the queue.
    /// </summary>
    IReadOnlyList<DownloadQueueItem> GetAllItems();

    /// <summary>
    /// Gets a specific item by ID.
    /// </summary>
    DownloadQueueItem? GetItem(Guid id);

    /// <summary>
    /// Enqueues a new download.
    /// </summary>
    DownloadQueueItem Enqueue(Uri url, DownloadOptions? options = null, QueuePriority priority = QueuePriority.Normal);

    /// <summary>
    /// Starts a queued download.
    /// </summary>
    Task StartAsync(Guid id);

    /// <summary>
    /// Pauses an active download.
    /// </summary>
    Task PauseAsync(Guid id);

    /// <summary>
    /// Resumes a paused download.
    /// </summary>
    Task ResumeAsync(Guid id);

    /// <summary>
    /// Cancels a download.
    /// </summary>
    Task CancelAsync(Guid id);

    /// <summary>
    /// Removes a download from the queue.
    /// </summary>
    Task<bool> RemoveAsync(Guid id);

    /// <summary>
    /// Changes the priority of a download.
    /// </summary>
    void SetPriority(Guid id, QueuePriority priority);

    /// <summary>
    /// Initializes the queue manager from persisted storage.
    /// </summary>
    Task InitializeFromStorageAsync(CancellationToken cancellationToken = default);
}
