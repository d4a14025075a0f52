namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the current state of a download operation.
/// </summary>
public enum DownloadState
{
    /// <summary>The download has not yet been started.</summary>
    NotStarted = 0,

    /// <summary>The download is preparing (probing URL, creating segments).</summary>
    Preparing = 1,

    /// <summary>The download is actively transferring data.</summary>
    Downloading = 2,

    /// <summary>The download has been paused by the user or system.</summary>
    Paused = 3,

    /// <summary>The download has completed successfully.</summary>
    Completed = 4,

    /// <summary>The download was cancelled by the user.</summary>
    Canceled = 5,

    /// <summary>The download failed due to an error.</summary>
    Failed = 6
}
