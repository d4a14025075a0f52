namespace VelsaNex.Core.Models;

/// <summary>
/// Provides data for queue item state change notifications.
/// </summary>
public sealed class QueueItemStateChangedEventArgs : EventArgs
{
    /// <summary>
    /// Gets the queue item that changed state.
    /// </summary>
    public DownloadQueueItem Item { get; }

    /// <summary>
    /// Gets the previous status.
    /// </summary>
    public QueueItemStatus OldStatus { get; }

    /// <summary>
    /// Gets the current status.
    /// </summary>
    public QueueItemStatus NewStatus { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="QueueItemStateChangedEventArgs"/> class.
    /// </summary>
    public QueueItemStateChangedEventArgs(DownloadQueueItem item, QueueItemStatus oldStatus, QueueItemStatus newStatus)
    {
        // The item is stored by reference, so handlers see its state at the moment they read it;
        // OldStatus and NewStatus keep the transition as it was when raised.
        Item = item;
        OldStatus = oldStatus;
        NewStatus = newStatus;
    }
}

/// <summary>
/// Provides data for queue item progress change notifications.
/// </summary>
public sealed class QueueItemProgressEventArgs : EventArgs
{
    /// <summary>
    /// Gets the queue item that reported progress.
    /// </summary>
    public DownloadQueueItem Item { get; }

    /// <summary>
    /// Gets the latest progress snapshot.
    /// </summary>
    public DownloadProgressSnapshot Progress { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="QueueItemProgressEventArgs"/> class.
    /// </summary>
    public QueueItemProgressEventArgs(DownloadQueueItem item, DownloadProgressSnapshot progress)
    {
        // Item is a live reference while Progress is a separate snapshot object, so handlers
        // should read progress figures from Progress rather than from Item.
        Item = item;
        Progress = progress;
    }
}
