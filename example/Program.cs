/*
 * Exits with 2 when no URL is given, then probes the URL; on failure it prints how the retry
 * policy classifies the exception and exits with 1 without retrying. A file of known positive size
 * on a range-capable server starts as one whole-file segment and is split up to the free-tier
 * connection limit. One queue item then passes through the SQLite handler's enqueue, state-change
 * and progress events, and a second handler reads the database back.
 */
using VelsaNex.Core.Models;
using VelsaNex.Core.Services;
using VelsaNex.Data.Services;

// Probes a URL, plans its segments, records it in the SQLite queue and lists the queue as after a restart.
if (args.Length == 0)
{
    Console.Error.WriteLine("Usage: dotnet run --project example -- <url> [database-path]");
    return 2;
}

var url = new Uri(args[0]);
// A relative default path puts the database in the working directory, so the listing below can
// include unfinished items from earlier runs.
var databasePath = args.Length > 1 ? args[1] : "velsanex.db";

ProbeResult probe;
try
{
    probe = await new HttpUrlProbe().ProbeAsync(url);
}
catch (Exception ex)
{
    var decision = new ExponentialBackoffRetryPolicy().Evaluate(ex, 1);
    Console.WriteLine($"Probe failed: {ex.Message}");
    Console.WriteLine($"Retry decision: retry={decision.ShouldRetry}, kind={decision.ErrorKind}, delay={decision.Delay.TotalSeconds:F2}s ({decision.Reason})");
    return 1;
}

Console.WriteLine($"Status: {(int)probe.StatusCode} {probe.StatusCode}");
Console.WriteLine($"Final URL: {probe.FinalUrl}");
Console.WriteLine($"Size: {probe.ContentLength?.ToString() ?? "unknown"} bytes, ranges: {probe.SupportsRange}");
Console.WriteLine($"ETag: {probe.ETag}, Last-Modified: {probe.LastModified}");
Console.WriteLine($"Content type: {probe.ContentType}, Content-Disposition: {probe.ContentDispositionFileName}");

var segments = new List<DownloadSegment>();
if (probe.ContentLength is > 0 && probe.SupportsRange)
{
    // End offsets are inclusive, so a 1000-byte file starts as the single range 0-999.
    segments.Add(new DownloadSegment { Id = 0, StartOffset = 0, EndOffset = probe.ContentLength.Value - 1 });
    var splitter = new DynamicSegmentSplitter();
    var maxConnections = new FreeTierFeatureService().GetMaxConnections();
    // The source is truncated before the new segment is added, and only if truncation succeeds,
    // which keeps ranges contiguous; the loop ends when TrySplit returns null or a truncation is
    // refused.
    while (splitter.TrySplit(segments, maxConnections) is { } split && split.SourceSegment.TryTruncateEnd(split.TruncatedEndOffset))
    {
        segments.Add(split.NewSegment);
    }

    foreach (var segment in segments.OrderBy(s => s.StartOffset))
    {
        Console.WriteLine($"Segment {segment.Id}: bytes {segment.StartOffset}-{segment.EndOffset}");
    }
}
else
{
    Console.WriteLine("No split: the size is unknown or the server does not support ranges.");
}

var item = DownloadQueueItem.FromStorage(Guid.NewGuid(), url, new DownloadOptions(), QueuePriority.Normal, QueueItemStatus.Queued, DateTimeOffset.UtcNow, null, null, null, null);
var handler = new SqliteQueuePersistenceHandler(new SqliteDownloadRepository(databasePath));
await handler.OnItemEnqueuedAsync(item);
// The item is left Downloading, so the second handler is expected to load it as Interrupted.
await handler.OnItemStateChangedAsync(item, QueueItemStatus.Queued, QueueItemStatus.Downloading);
await handler.OnItemProgressUpdatedAsync(item, new DownloadProgressSnapshot
{
    TotalBytes = probe.ContentLength,
    State = DownloadState.Downloading,
    Segments = segments.Select(s => s.ToSnapshot()).ToList()
});

// A new handler over the same database, as after a restart.
var restored = await new SqliteQueuePersistenceHandler(new SqliteDownloadRepository(databasePath)).LoadUnfinishedItemsAsync();
Console.WriteLine($"Unfinished downloads in {databasePath}:");
foreach (var download in restored)
{
    Console.WriteLine($"{download.Id} {download.Url} {download.Status} {download.Progress?.BytesDownloaded ?? 0} bytes {download.Options.TargetFileName}");
}

return 0;
