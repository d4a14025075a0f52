/*
 * Each test instance gets its own temporary folder holding a SQLite file. The tests check that
 * events written through one handler are loaded by a fresh handler over the same file as
 * unfinished items only, oldest first, with in-progress ones marked interrupted. They also check
 * that file names fall back to the URL and set the category from the extension, and that event
 * handlers swallow storage failures while loading lets them surface.
 */
using Microsoft.Data.Sqlite;
using VelsaNex.Core.Models;
using VelsaNex.Data.Models;
using VelsaNex.Data.Services;

namespace VelsaNex.Tests;

public sealed class SqliteQueuePersistenceTests : IDisposable
{
    private static readonly DateTimeOffset Start = new(2026, 5, 1, 8, 0, 0, TimeSpan.Zero);
    private readonly string _folder = Directory.CreateTempSubdirectory("velsanex-").FullName;

    private string DatabasePath => Path.Combine(_folder, "queue.db");

    public void Dispose()
    {
        // Pooled connections can keep the database file open, so they are cleared before the
        // folder is deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(_folder, recursive: true);
    }

    [Fact]
    public async Task QueueSurvivesARestart_WithInProgressItemsInterrupted()
    {
        var handler = new SqliteQueuePersistenceHandler(new SqliteDownloadRepository(DatabasePath));
        var options = new DownloadOptions { DestinationDirectory = "/downloads", TargetFileName = "big.iso", ExpectedChecksum = new ChecksumInfo(ChecksumAlgorithm.SHA256, "abc123") };
        // Active is enqueued two minutes after the others so it sorts after paused on load.
        var active = Item("http://files.test/big.iso", options, Start.AddMinutes(2));
        var paused = Item("http://files.test/paused.zip", new DownloadOptions(), Start);
        var completed = Item("http://files.test/done.zip", new DownloadOptions(), Start);
        var removed = Item("http://files.test/removed.zip", new DownloadOptions(), Start);
        foreach (var item in new[] { active, paused, completed, removed })
        {
            await handler.OnItemEnqueuedAsync(item);
        }

        await handler.OnItemStateChangedAsync(active, QueueItemStatus.Queued, QueueItemStatus.Downloading);
        await handler.OnItemStateChangedAsync(paused, QueueItemStatus.Queued, QueueItemStatus.Paused);
        await handler.OnItemStateChangedAsync(completed, QueueItemStatus.Queued, QueueItemStatus.Completed);
        // Completed and removed items are left out on load, one by status and one by deletion,
        // leaving paused and active.
        await handler.OnItemRemovedAsync(removed.Id);
        var segments = new[] { new DownloadSegment { Id = 0, StartOffset = 0, EndOffset = 999 }, new DownloadSegment { Id = 1, StartOffset = 1000, EndOffset = 1999 } };
        segments[0].RecordDownloadedBytes(300);
        await handler.OnItemProgressUpdatedAsync(active, new DownloadProgressSnapshot { BytesDownloaded = 300, Segments = segments.Select(s => s.ToSnapshot()).ToList() });
        segments[1].RecordDownloadedBytes(200);
        // The second update replaces the segment rows and the stored byte count, so 500 is what
        // must come back.
        await handler.OnItemProgressUpdatedAsync(active, new DownloadProgressSnapshot { BytesDownloaded = 500, Segments = segments.Select(s => s.ToSnapshot()).ToList() });

        var loaded = await new SqliteQueuePersistenceHandler(new SqliteDownloadRepository(DatabasePath)).LoadUnfinishedItemsAsync();

        Assert.Equal(new[] { paused.Id, active.Id }, loaded.Select(i => i.Id));
        Assert.Equal(QueueItemStatus.Paused, loaded[0].Status);
        var restored = loaded[1];
        // An item left Downloading is restored as Interrupted with this message, and its progress
        // state as Failed.
        Assert.Equal((QueueItemStatus.Interrupted, "Interrupted by application restart"), (restored.Status, restored.ErrorMessage));
        Assert.Equal(new Uri("http://files.test/big.iso"), restored.Url);
        Assert.Equal((500L, DownloadState.Failed), (restored.Progress!.BytesDownloaded, restored.Progress.State));
        // DownloadOptions and ChecksumInfo are records, so this checks by value that destination,
        // file name and checksum survive.
        Assert.Equal(options, restored.Options);
        Assert.Equal(Start.AddMinutes(2), restored.EnqueuedAt);
    }

    [Fact]
    public async Task FileName_FallsBackToTheUrl_AndSetsTheCategory()
    {
        var repository = new SqliteDownloadRepository(DatabasePath);
        var handler = new SqliteQueuePersistenceHandler(repository);

        // The name is the last path segment without the query, case kept, and the upper-case MKV
        // extension still maps to Video.
        await handler.OnItemEnqueuedAsync(Item("http://files.test/media/Clip.MKV?x=1", new DownloadOptions(), Start));
        // A URL with an empty path falls back to the name download and the General category.
        await handler.OnItemEnqueuedAsync(Item("http://files.test/", new DownloadOptions { DestinationDirectory = _folder }, Start.AddMinutes(1)));
        // An explicit TargetFileName wins over the URL, and its pdf extension gives Document.
        await handler.OnItemEnqueuedAsync(Item("http://files.test/a", new DownloadOptions { TargetFileName = "report.pdf" }, Start.AddMinutes(2)));

        var records = await repository.GetUnfinishedDownloadsAsync();
        Assert.Equal(
            new[] { ("Clip.MKV", FileCategory.Video), ("download", FileCategory.General), ("report.pdf", FileCategory.Document) },
            records.Select(r => (r.FileName, r.Category)));
        // The target path joins the destination directory and the file name.
        Assert.Equal(Path.Combine(_folder, "download"), records[1].TargetFilePath);
    }

    [Fact]
    public async Task UnopenableDatabase_IsSwallowedByEventHandlers_ButNotByLoad()
    {
        // The missing subfolder is never created, so opening the database fails.
        var handler = new SqliteQueuePersistenceHandler(new SqliteDownloadRepository(Path.Combine(_folder, "missing", "queue.db")));
        var item = Item("http://files.test/x.zip", new DownloadOptions(), Start);

        // Each event handler completes despite that failure, while loading throws a
        // SqliteException.
        await handler.OnItemEnqueuedAsync(item);
        await handler.OnItemStateChangedAsync(item, QueueItemStatus.Queued, QueueItemStatus.Downloading);
        await handler.OnItemProgressUpdatedAsync(item, new DownloadProgressSnapshot { BytesDownloaded = 1 });
        await handler.OnItemRemovedAsync(item.Id);
        await Assert.ThrowsAsync<SqliteException>(() => handler.LoadUnfinishedItemsAsync());
    }

    private static DownloadQueueItem Item(string url, DownloadOptions options, DateTimeOffset enqueuedAt) =>
        DownloadQueueItem.FromStorage(Guid.NewGuid(), new Uri(url), options, QueuePriority.Normal, QueueItemStatus.Queued, enqueuedAt, null, null, null, null);
}
