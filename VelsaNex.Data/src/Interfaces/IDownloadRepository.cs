using VelsaNex.Core.Models;
using VelsaNex.Data.Models;

namespace VelsaNex.Data.Interfaces;

/// <summary>
/// Defines the contract for storing download records and their segments.
/// </summary>
public interface IDownloadRepository
{
    /// <summary>
    /// Adds a new download record.
    /// </summary>
    Task AddAsync(DownloadRecord record, CancellationToken cancellationToken = default);

    /// <summary>
    /// Sets the status and error message of a download.
    /// </summary>
    Task UpdateStatusAsync(Guid id, QueueItemStatus status, string? errorMessage, CancellationToken cancellationToken = default);

    /// <summary>
    /// Sets the downloaded bytes of a download and, when segments are given, replaces its segments.
    /// </summary>
    Task UpdateProgressAsync(Guid id, long downloadedBytes, IReadOnlyList<SegmentRecord>? segments, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes a download and its segments.
    /// </summary>
    Task DeleteAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets every download that is neither completed nor cancelled, oldest first.
    /// </summary>
    Task<IReadOnlyList<DownloadRecord>> GetUnfinishedDownloadsAsync(CancellationToken cancellationToken = default);
}
