namespace VelsaNex.Core.Models;

/// <summary>
/// Represents a mutable, thread-safe byte range slice of a multi-threaded download.
/// This object serves as the shared coordination point between the speculative
/// execution engine and work-stealing thieves fighting over the same assignment.
/// </summary>
public sealed class DownloadSegment
{
    /// <summary>
    /// Every field below is read and written only under this lock, so a truncation and a progress
    /// update never interleave.
    /// </summary>
    private readonly object _syncRoot = new();
    private long _endOffset;
    private long _bytesDownloaded;
    private SegmentState _state;

    /// <summary>
    /// Gets the unique zero-based index or identifier of this segment.
    /// </summary>
    public int Id { get; init; }

    /// <summary>
    /// Gets the absolute file offset where this segment begins.
    /// </summary>
    public long StartOffset { get; init; }

    /// <summary>
    /// Gets the absolute file offset where this segment ends up to (inclusive).
    /// This value is mutable under work-stealing when a fast thief truncates a trailing tail.
    /// </summary>
    public long EndOffset
    {
        get
        {
            lock (_syncRoot)
            {
                return _endOffset;
            }
        }
        init => _endOffset = value;
    }

    /// <summary>
    /// Gets the cumulative number of bytes successfully downloaded for this segment so far.
    /// </summary>
    public long BytesDownloaded
    {
        get
        {
            lock (_syncRoot)
            {
                return _bytesDownloaded;
            }
        }
        init => _bytesDownloaded = value;
    }

    /// <summary>
    /// Gets or sets the current state/phase of this specific segment.
    /// </summary>
    public SegmentState State
    {
        get
        {
            lock (_syncRoot)
            {
                return _state;
            }
        }
        set
        {
            lock (_syncRoot)
            {
                _state = value;
            }
        }
    }

    /// <summary>
    /// Gets the total number of bytes inside this segment boundary.
    /// </summary>
    public long TotalBytes
    {
        get
        {
            lock (_syncRoot)
            {
                // The end offset is inclusive, hence the +1. Clamped at zero so a range ending
                // before its start reports no bytes.
                return Math.Max(0, _endOffset - StartOffset + 1);
            }
        }
    }

    /// <summary>
    /// Gets the remaining bytes until the segment is complete.
    /// </summary>
    public long RemainingBytes
    {
        get
        {
            lock (_syncRoot)
            {
                // Position of the next byte to fetch. With start 1000, 250 bytes downloaded and
                // end 1999, 750 bytes remain.
                var currentAbsoluteOffset = StartOffset + _bytesDownloaded;
                return Math.Max(0, _endOffset - currentAbsoluteOffset + 1);
            }
        }
    }

    /// <summary>
    /// Records downloaded progress.
    /// </summary>
    public void RecordDownloadedBytes(long bytes)
    {
        lock (_syncRoot)
        {
            _bytesDownloaded += bytes;
        }
    }

    /// <summary>
    /// Work-stealing operation: A thief shrinks the tail of this segment to reassign it.
    /// Returns true if successful, false if the original worker has already progressed past the split point.
    /// </summary>
    public bool TryTruncateEnd(long newEndOffset)
    {
        lock (_syncRoot)
        {
            var currentAbsoluteOffset = StartOffset + _bytesDownloaded;
            // The new end must be at or past the worker's current position and strictly before the
            // old end. With start 0, 100 bytes downloaded and end 999, any value from 100 to 998
            // is accepted.
            if (newEndOffset < currentAbsoluteOffset || newEndOffset >= _endOffset)
            {
                return false; // Target shrank or infeasible split point
            }
            // The end only ever moves down here, so bytes already downloaded stay inside the
            // range.
            _endOffset = newEndOffset;
            return true;
        }
    }

    /// <summary>
    /// Captures a thread-safe read-only snapshot boundary for UI reporting and validation.
    /// </summary>
    public SegmentProgressSnapshot ToSnapshot()
    {
        lock (_syncRoot)
        {
            // Every value comes from the same lock, so the snapshot stays consistent even if the
            // range is truncated in the meantime.
            var totalBytes = Math.Max(0, _endOffset - StartOffset + 1);
            // Clamped to 0–100 because recorded bytes can exceed the size after the end has been
            // shortened. A zero-size range reports 0.
            var pct = totalBytes > 0
                ? Math.Clamp(_bytesDownloaded / (double)totalBytes * 100d, 0d, 100d)
                : 0d;

            return new SegmentProgressSnapshot
            {
                Id = Id,
                StartOffset = StartOffset,
                EndOffset = _endOffset,
                BytesDownloaded = _bytesDownloaded,
                TotalBytes = totalBytes,
                ProgressPercentage = pct,
                State = _state
            };
        }
    }
}
