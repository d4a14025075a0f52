namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the status of a download queue item.
/// </summary>
public enum QueueItemStatus
{
    /// <summary>Item is queued and waiting to be processed.</summary>
    Queued = 0,

    /// <summary>Item is being probed for metadata (file size, ranges, checksums).</summary>
    Probing = 1,

    /// <summary>Item is actively downloading.</summary>
    Downloading = 2,

    /// <summary>Item is paused by user.</summary>
    Paused = 3,

    /// <summary>Item completed successfully.</summary>
    Completed = 4,

    /// <summary>Item failed with an error.</summary>
    Failed = 5,

    /// <summary>Item was cancelled by user.</summary>
    Cancelled = 6,

    /// <summary>Item was stopped by an application restart while in progress.</summary>
    Interrupted = 7,

    /// <summary>Item is scheduled to start later.</summary>
    Scheduled = 8
}
