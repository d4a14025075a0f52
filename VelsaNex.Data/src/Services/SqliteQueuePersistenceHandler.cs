/*
 * Mirrors download queue events into a download repository and rebuilds queue items from it at
 * startup. Enqueue writes a full record with a resolved file name, destination and category, and
 * later state, progress and removal events update or delete that record by item id. The four event
 * handlers swallow every repository exception, so a storage failure leaves the database behind the
 * in-memory queue instead of failing the download. Loading unfinished items has no such guard, so
 * its repository errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VelsaNex.Core.Interfaces;
using VelsaNex.Core.Models;
using VelsaNex.Data.Interfaces;
using VelsaNex.Data.Models;

namespace VelsaNex.Data.Services;

/// <summary>
/// Implements the Core layer persistence interface using an SQLite repository for storage.
/// </summary>
public sealed class SqliteQueuePersistenceHandler : IQueuePersistenceHandler
{
    private readonly IDownloadRepository _repository;
    private readonly IFileCategoryDetector _categoryDetector;
    private readonly ISecurityService? _securityService;

    public SqliteQueuePersistenceHandler(IDownloadRepository repository, IFileCategoryDetector? categoryDetector = null, ISecurityService? securityService = null)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        // Falls back to a default detector when none is supplied, so _categoryDetector is never
        // null.
        _categoryDetector = categoryDetector ?? new FileCategoryDetector();
        _securityService = securityService;
    }

    /// <inheritdoc />
    public async Task OnItemEnqueuedAsync(DownloadQueueItem item, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(item);

        try
        {
            var fileName = !string.IsNullOrEmpty(item.Options.TargetFileName)
                ? item.Options.TargetFileName
                : Path.GetFileName(item.Url.LocalPath);

            // A URL ending in a slash yields an empty name, which this check replaces with
            // "download".
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = "download";
            }

            // The current directory is read at enqueue time, so the stored target path stays fixed
            // even if the process directory changes later.
            var destDir = !string.IsNullOrWhiteSpace(item.Options.DestinationDirectory)
                ? item.Options.DestinationDirectory
                : Environment.CurrentDirectory;

            var targetPath = Path.Combine(destDir, fileName);
            // The category is derived from the file name alone.
            var category = _categoryDetector.DetectCategory(fileName);

            // FinalUrl starts equal to Url, TotalBytes as unknown and DownloadedBytes as zero.
            // HashAlgorithm is stored as the enum name, which LoadUnfinishedItemsAsync parses
            // back.
            var record = new DownloadRecord
            {
                Id = item.Id,
                Url = item.Url,
                FinalUrl = item.Url,
                DestinationDirectory = destDir,
                FileName = fileName,
                TargetFilePath = targetPath,
                TotalBytes = null,
                DownloadedBytes = 0,
                Status = item.Status,
                Category = category,
                Priority = item.Priority,
                ExpectedHash = item.Options.ExpectedChecksum?.ExpectedHash,
                HashAlgorithm = item.Options.ExpectedChecksum?.Algorithm.ToString(),
                CreatedAt = item.EnqueuedAt,
                UpdatedAt = DateTimeOffset.UtcNow
            };

            await _repository.AddAsync(record, cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // SQLite repository errors must not cause download crashes
        }
    }

    /// <inheritdoc />
    public async Task OnItemStateChangedAsync(
        DownloadQueueItem item,
        QueueItemStatus oldStatus,
        QueueItemStatus newStatus,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(item);

        try
        {
            // Only the new status and the item's current ErrorMessage are written.
            await _repository.UpdateStatusAsync(item.Id, newStatus, item.ErrorMessage, cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // SQLite repository errors must not cause download crashes
        }
    }

    /// <inheritdoc />
    public async Task OnItemProgressUpdatedAsync(
        DownloadQueueItem item,
        DownloadProgressSnapshot progress,
        CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(item);
        ArgumentNullException.ThrowIfNull(progress);

        try
        {
            List<SegmentRecord>? segmentRecords = null;
            // A null or empty segment list sends null rather than an empty list to the repository.
            if (progress.Segments != null && progress.Segments.Count > 0)
            {
                // Each segment's Id becomes its SegmentIndex.
                segmentRecords = progress.Segments.Select(s => new SegmentRecord
                {
                    DownloadId = item.Id,
                    SegmentIndex = s.Id,
                    StartOffset = s.StartOffset,
                    EndOffset = s.EndOffset,
                    DownloadedBytes = s.BytesDownloaded,
                    State = s.State
                }).ToList();
            }

            await _repository.UpdateProgressAsync(item.Id, progress.BytesDownloaded, segmentRecords, cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // SQLite repository errors must not cause download crashes
        }
    }

    /// <inheritdoc />
    public async Task OnItemRemovedAsync(Guid id, CancellationToken cancellationToken = default)
    {
        try
        {
            // The record is keyed by the Guid alone.
            await _repository.DeleteAsync(id, cancellationToken).ConfigureAwait(false);
        }
        catch
        {
            // SQLite repository errors must not cause download crashes
        }
    }

    /// <inheritdoc />
    public async Task<IReadOnlyList<DownloadQueueItem>> LoadUnfinishedItemsAsync(CancellationToken cancellationToken = default)
    {
        // This call is not inside a try block, so storage errors here propagate to the caller.
        var records = await _repository.GetUnfinishedDownloadsAsync(cancellationToken).ConfigureAwait(false);
        var result = new List<DownloadQueueItem>();

        foreach (var record in records)
        {
            // Reset in-progress statuses to Interrupted on startup
            var effectiveStatus = record.Status;
            var errorMessage = record.ErrorMessage;
            // A record still marked Downloading or Scheduled cannot be running after a restart. It
            // is rewritten in storage right away, so a second load also sees Interrupted. Every
            // other status is kept as stored.
            if (record.Status == QueueItemStatus.Downloading || record.Status == QueueItemStatus.Scheduled)
            {
                effectiveStatus = QueueItemStatus.Interrupted;
                errorMessage = "Interrupted by application restart";
                await _repository.UpdateStatusAsync(record.Id, QueueItemStatus.Interrupted, errorMessage, cancellationToken).ConfigureAwait(false);
            }

            ChecksumInfo? checksum = null;
            // A checksum is restored only when a hash exists and the stored algorithm name parses,
            // ignoring case. Otherwise it is dropped without error.
            if (!string.IsNullOrEmpty(record.ExpectedHash)
                && Enum.TryParse<ChecksumAlgorithm>(record.HashAlgorithm, ignoreCase: true, out var alg))
            {
                checksum = new ChecksumInfo(alg, record.ExpectedHash);
            }

            var options = new DownloadOptions
            {
                DestinationDirectory = record.DestinationDirectory,
                TargetFileName = record.FileName,
                ExpectedChecksum = checksum
            };

            // Interrupted items get a Failed progress state and every other status gets
            // NotStarted. A record that was Downloading with 500 bytes comes back as Interrupted
            // with BytesDownloaded 500 and state Failed.
            var progress = new DownloadProgressSnapshot
            {
                BytesDownloaded = record.DownloadedBytes,
                TotalBytes = record.TotalBytes,
                State = effectiveStatus == QueueItemStatus.Interrupted ? DownloadState.Failed : DownloadState.NotStarted
            };

            // The restored item uses the effective status and error message, not the stored ones.
            var item = DownloadQueueItem.FromStorage(
                record.Id,
                record.Url,
                options,
                record.Priority,
                effectiveStatus,
                record.CreatedAt,
                null,
                record.CompletedAt,
                progress,
                errorMessage);

            result.Add(item);
        }

        return result;
    }
}
