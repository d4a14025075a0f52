/*
 * Persists download records and their segment rows in SQLite, opening a fresh connection for each
 * call and disposing it when the call ends. OpenAsync runs the idempotent schema script on every
 * open, so tables exist before any statement runs. All writes go through ExecuteAsync, which binds
 * named parameters. UpdateProgressAsync and DeleteAsync wrap several statements in one transaction
 * so a download row and its segments change together. GetUnfinishedDownloadsAsync reads rows back
 * by column position in the order fixed by Columns. The only state shared between calls is the
 * connection string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using VelsaNex.Core.Models;
using VelsaNex.Data.Interfaces;
using VelsaNex.Data.Models;

namespace VelsaNex.Data.Services
{
    /// <summary>
    /// Stores download records and their segments in an SQLite database file.
    /// </summary>
    public sealed class SqliteDownloadRepository : IDownloadRepository
    {
        /// <summary>
        /// Segments are keyed by (download_id, segment_index), so inserting the same index twice
        /// for one download fails. There is no foreign key between the tables, so segment rows must
        /// be removed explicitly, as DeleteAsync does.
        /// </summary>
        private const string Schema = """
            CREATE TABLE IF NOT EXISTS downloads (
                id BLOB PRIMARY KEY,
                url TEXT NOT NULL,
                final_url TEXT NOT NULL,
                destination_directory TEXT NOT NULL,
                file_name TEXT NOT NULL,
                target_file_path TEXT NOT NULL,
                total_bytes INTEGER,
                downloaded_bytes INTEGER NOT NULL,
                status INTEGER NOT NULL,
                category INTEGER NOT NULL,
                priority INTEGER NOT NULL,
                expected_hash TEXT,
                hash_algorithm TEXT,
                created_at TEXT NOT NULL,
                updated_at TEXT NOT NULL,
                completed_at TEXT,
                error_message TEXT);
            CREATE TABLE IF NOT EXISTS segments (
                download_id BLOB NOT NULL,
                segment_index INTEGER NOT NULL,
                start_offset INTEGER NOT NULL,
                end_offset INTEGER NOT NULL,
                downloaded_bytes INTEGER NOT NULL,
                state INTEGER NOT NULL,
                PRIMARY KEY (download_id, segment_index));
            """;

        /// <summary>
        /// This order must match the VALUES list in AddAsync and the ordinals 0 to 16 read in
        /// GetUnfinishedDownloadsAsync. Adding a column in the middle shifts every ordinal after
        /// it.
        /// </summary>
        private const string Columns = "id, url, final_url, destination_directory, file_name, target_file_path, total_bytes, downloaded_bytes, status, category, priority, expected_hash, hash_algorithm, created_at, updated_at, completed_at, error_message";

        private readonly string _connectionString;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqliteDownloadRepository"/> class over the database
        /// file at <paramref name="databasePath"/>; the file and its tables are created on first use.
        /// </summary>
        public SqliteDownloadRepository(string databasePath)
        {
            // Only the data source is set, so the provider's default mode applies, which creates
            // the database file if it is missing.
            _connectionString = new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString();
        }

        /// <inheritdoc/>
        public async Task AddAsync(DownloadRecord record, CancellationToken cancellationToken = default)
        {
            using var connection = await OpenAsync(cancellationToken).ConfigureAwait(false);
            // URIs are stored as AbsoluteUri text and enums as their integer values, so
            // renumbering an enum changes the meaning of rows already stored. Timestamps are
            // converted to UTC first, so every stored value carries the same offset. That keeps
            // the text sort on created_at in time order. Reusing an existing Id breaks the primary
            // key and the insert throws.
            await ExecuteAsync(connection, null,
                $"INSERT INTO downloads ({Columns}) VALUES ($id, $url, $finalUrl, $directory, $fileName, $targetPath, $totalBytes, $downloadedBytes, $status, $category, $priority, $hash, $algorithm, $createdAt, $updatedAt, $completedAt, $error)",
                cancellationToken,
                ("$id", record.Id), ("$url", record.Url.AbsoluteUri), ("$finalUrl", record.FinalUrl.AbsoluteUri),
                ("$directory", record.DestinationDirectory), ("$fileName", record.FileName), ("$targetPath", record.TargetFilePath),
                ("$totalBytes", record.TotalBytes), ("$downloadedBytes", record.DownloadedBytes), ("$status", (int)record.Status),
                ("$category", (int)record.Category), ("$priority", (int)record.Priority), ("$hash", record.ExpectedHash),
                ("$algorithm", record.HashAlgorithm), ("$createdAt", record.CreatedAt.ToUniversalTime()),
                ("$updatedAt", record.UpdatedAt.ToUniversalTime()), ("$completedAt", record.CompletedAt?.ToUniversalTime()),
                ("$error", record.ErrorMessage)).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task UpdateStatusAsync(Guid id, QueueItemStatus status, string? errorMessage, CancellationToken cancellationToken = default)
        {
            // One timestamp feeds both updated_at and completed_at, so a completed row has
            // identical values in the two columns.
            var now = DateTimeOffset.UtcNow;
            using var connection = await OpenAsync(cancellationToken).ConfigureAwait(false);
            // COALESCE keeps the existing completed_at whenever the new status is not Completed.
            // For example, a row completed at T1 and later set to another status keeps T1. An
            // unknown id matches no row and raises no error.
            await ExecuteAsync(connection, null,
                "UPDATE downloads SET status = $status, error_message = $error, updated_at = $now, completed_at = COALESCE($completedAt, completed_at) WHERE id = $id",
                cancellationToken,
                ("$id", id), ("$status", (int)status), ("$error", errorMessage), ("$now", now),
                ("$completedAt", status == QueueItemStatus.Completed ? now : null)).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task UpdateProgressAsync(Guid id, long downloadedBytes, IReadOnlyList<SegmentRecord>? segments, CancellationToken cancellationToken = default)
        {
            using var connection = await OpenAsync(cancellationToken).ConfigureAwait(false);
            // If any statement throws before the commit, disposing the uncommitted transaction
            // rolls back the progress change and the segment changes together.
            using var transaction = connection.BeginTransaction();
            await ExecuteAsync(connection, transaction,
                "UPDATE downloads SET downloaded_bytes = $downloadedBytes, updated_at = $now WHERE id = $id",
                cancellationToken,
                ("$id", id), ("$downloadedBytes", downloadedBytes), ("$now", DateTimeOffset.UtcNow)).ConfigureAwait(false);

            // A null list leaves the stored segments untouched. An empty list deletes them all and
            // inserts none.
            if (segments is not null)
            {
                // The segment set is replaced wholesale. Deleting first drops segments missing
                // from the new list and avoids primary-key clashes when the same indexes are
                // inserted again.
                await ExecuteAsync(connection, transaction, "DELETE FROM segments WHERE download_id = $id", cancellationToken, ("$id", id)).ConfigureAwait(false);
                foreach (var segment in segments)
                {
                    await ExecuteAsync(connection, transaction,
                        "INSERT INTO segments (download_id, segment_index, start_offset, end_offset, downloaded_bytes, state) VALUES ($id, $index, $start, $end, $downloadedBytes, $state)",
                        cancellationToken,
                        ("$id", id), ("$index", segment.SegmentIndex), ("$start", segment.StartOffset), ("$end", segment.EndOffset),
                        ("$downloadedBytes", segment.DownloadedBytes), ("$state", (int)segment.State)).ConfigureAwait(false);
                }
            }

            // Nothing written above is visible to other connections until this commit succeeds.
            await transaction.CommitAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task DeleteAsync(Guid id, CancellationToken cancellationToken = default)
        {
            using var connection = await OpenAsync(cancellationToken).ConfigureAwait(false);
            using var transaction = connection.BeginTransaction();
            // Segments and the download row are removed in one transaction, so a failure cannot
            // leave orphaned segments or a record without its segments.
            await ExecuteAsync(connection, transaction, "DELETE FROM segments WHERE download_id = $id", cancellationToken, ("$id", id)).ConfigureAwait(false);
            await ExecuteAsync(connection, transaction, "DELETE FROM downloads WHERE id = $id", cancellationToken, ("$id", id)).ConfigureAwait(false);
            await transaction.CommitAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <inheritdoc/>
        public async Task<IReadOnlyList<DownloadRecord>> GetUnfinishedDownloadsAsync(CancellationToken cancellationToken = default)
        {
            using var connection = await OpenAsync(cancellationToken).ConfigureAwait(false);
            using var command = connection.CreateCommand();
            // Completed and Cancelled rows are excluded, so failed, paused or queued items are
            // returned, oldest first by creation time.
            command.CommandText = $"SELECT {Columns} FROM downloads WHERE status NOT IN ($completed, $cancelled) ORDER BY created_at";
            command.Parameters.AddWithValue("$completed", (int)QueueItemStatus.Completed);
            command.Parameters.AddWithValue("$cancelled", (int)QueueItemStatus.Cancelled);

            var records = new List<DownloadRecord>();
            using var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
            while (await reader.ReadAsync(cancellationToken).ConfigureAwait(false))
            {
                // Ordinals follow Columns exactly. Nullable columns are checked with IsDBNull
                // before reading, and the timestamps are parsed back from the text written in
                // AddAsync.
                records.Add(new DownloadRecord
                {
                    Id = reader.GetGuid(0),
                    Url = new Uri(reader.GetString(1)),
                    FinalUrl = new Uri(reader.GetString(2)),
                    DestinationDirectory = reader.GetString(3),
                    FileName = reader.GetString(4),
                    TargetFilePath = reader.GetString(5),
                    TotalBytes = reader.IsDBNull(6) ? null : reader.GetInt64(6),
                    DownloadedBytes = reader.GetInt64(7),
                    Status = (QueueItemStatus)reader.GetInt32(8),
                    Category = (FileCategory)reader.GetInt32(9),
                    Priority = (QueuePriority)reader.GetInt32(10),
                    ExpectedHash = reader.IsDBNull(11) ? null : reader.GetString(11),
                    HashAlgorithm = reader.IsDBNull(12) ? null : reader.GetString(12),
                    CreatedAt = reader.GetDateTimeOffset(13),
                    UpdatedAt = reader.GetDateTimeOffset(14),
                    CompletedAt = reader.IsDBNull(15) ? null : reader.GetDateTimeOffset(15),
                    ErrorMessage = reader.IsDBNull(16) ? null : reader.GetString(16)
                });
            }

            return records;
        }

        /// <summary>
        /// The caller owns and must dispose the returned connection. If opening or the schema
        /// script fails, the connection is disposed here and the exception rethrown, so nothing
        /// leaks.
        /// </summary>
        private async Task<SqliteConnection> OpenAsync(CancellationToken cancellationToken)
        {
            var connection = new SqliteConnection(_connectionString);
            try
            {
                await connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                // The script uses IF NOT EXISTS, so running it on every open is harmless after the
                // first time.
                await ExecuteAsync(connection, null, Schema, cancellationToken).ConfigureAwait(false);
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The transaction must be attached to each command, because the provider rejects commands
        /// on a connection with an active transaction they are not enlisted in.
        /// </summary>
        private static async Task ExecuteAsync(
            SqliteConnection connection,
            SqliteTransaction? transaction,
            string sql,
            CancellationToken cancellationToken,
            params (string Name, object? Value)[] parameters)
        {
            using var command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandText = sql;
            foreach (var (name, value) in parameters)
            {
                // Null values are bound as DBNull.Value, so absent optional fields are written as
                // SQL NULL.
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            }

            // The affected-row count is discarded, so callers cannot tell whether an UPDATE or
            // DELETE matched any row.
            await command.ExecuteNonQueryAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
