using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for persisting queue state and items.
/// </summary>
public interface IQueuePersistenceHandler
{
    /// <summary>
    /// Called when a new item is enqueued.
    /// </summary>
    Task OnItemEnqueuedAsync(DownloadQueueItem item, CancellationToken cancellationToken = default);

    /// <summary>
    /// Called when an item's state changes.
    /// </summary>
    Task OnItemStateChangedAsync(
        DownloadQueueItem item,
        QueueItemStatus oldStatus,
        QueueItemStatus newStatus,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Called when an item's progress updates.
    /// </summary>
    Task OnItemProgressUpdatedAsync(
        DownloadQueueItem item,
        DownloadProgressSnapshot progress,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Called when an item is removed from the queue.
    /// </summary>
    Task OnItemRemovedAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Loads unfinished items from persistence.
    /// </summary>
    Task<IReadOnlyList<DownloadQueueItem>> LoadUnfinishedItemsAsync(CancellationToken cancellationToken = default);
}
