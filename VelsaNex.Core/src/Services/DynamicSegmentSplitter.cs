/*
 * Picks one unfinished segment to halve so that a free connection slot gets work. TrySplit checks
 * pending and downloading segments against the connection limit and chooses the one with the most
 * bytes left that still yields two halves of at least minSegmentSize. It returns that segment, its
 * new end offset and a fresh pending segment. It modifies none of the given segments, leaving the
 * caller to apply the split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelsaNex.Core.Interfaces;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Services
{
    /// <summary>
    /// Implements secondary split heuristic to smoothly divide the single remaining heavy segment.
    /// </summary>
    public sealed class DynamicSegmentSplitter : IDynamicSegmentSplitter
    {
        /// <inheritdoc/>
        public SegmentSplitDecision? TrySplit(IReadOnlyList<DownloadSegment> allSegments, int maxConnections, long minSegmentSize = 256L * 1024L)
        {
            ArgumentNullException.ThrowIfNull(allSegments, nameof(allSegments));

            // A one-connection limit leaves no slot for an extra segment, and a zero or negative
            // minimum is refused outright; both return null.
            if (maxConnections <= 1 || minSegmentSize <= 0)
            {
                return null;
            }

            // Only split if active+queued segments < maxConnections
            int activeOrQueued = allSegments.Count(s => s.State == SegmentState.Pending || s.State == SegmentState.Downloading);
            if (activeOrQueued >= maxConnections)
            {
                return null;
            }

            // Splitting requires the remaining length to be at least 2 * minSegmentSize so both splits satisfy minSegmentSize
            long minSplitThreshold = 2L * minSegmentSize;

            DownloadSegment? bestCandidate = null;
            long maxRemaining = 0;

            foreach (var seg in allSegments)
            {
                if (seg.State == SegmentState.Pending || seg.State == SegmentState.Downloading)
                {
                    long remaining = seg.RemainingBytes;
                    // Strict greater-than keeps the earliest segment on ties; with the default 256
                    // KiB minimum, a segment needs at least 512 KiB left to qualify.
                    if (remaining >= minSplitThreshold && remaining > maxRemaining)
                    {
                        maxRemaining = remaining;
                        bestCandidate = seg;
                    }
                }
            }

            if (bestCandidate is null)
            {
                return null;
            }

            // Split remaining bytes in half
            long remainingStart = bestCandidate.StartOffset + bestCandidate.BytesDownloaded;
            long half = maxRemaining / 2;

            // Example: StartOffset 0, BytesDownloaded 100 and remaining 1001 give remainingStart
            // 100 and half 500, so the original now ends at 599 and the new segment runs from 600
            // to the old EndOffset.
            long newOriginalEnd = remainingStart + half - 1;
            long newSegmentStart = newOriginalEnd + 1;
            long newSegmentEnd = bestCandidate.EndOffset;

            // Assign next IDs
            int nextId = allSegments.Count > 0 ? allSegments.Max(s => s.Id) + 1 : 1;

            // Its Id is one above the highest Id in the list, so it cannot repeat an existing one.
            var newSegment = new DownloadSegment
            {
                Id = nextId,
                StartOffset = newSegmentStart,
                EndOffset = newSegmentEnd,
                BytesDownloaded = 0,
                State = SegmentState.Pending
            };

            return new SegmentSplitDecision(bestCandidate, newOriginalEnd, newSegment);
        }
    }
}
