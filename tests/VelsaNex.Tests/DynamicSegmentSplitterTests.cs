/*
 * Tests that the splitter halves what is left of the segment with the most remaining bytes, and
 * declines when the connection cap or the size threshold in the third argument rules a split out.
 * It also tests that truncation accepts only points from the worker's position up to just before
 * the current end.
 */
using VelsaNex.Core.Models;
using VelsaNex.Core.Services;

namespace VelsaNex.Tests;

public sealed class DynamicSegmentSplitterTests
{
    private readonly DynamicSegmentSplitter _splitter = new();

    [Fact]
    public void HalvesTheSegmentWithMostBytesLeft_AndTruncationKeepsRangesContiguous()
    {
        var done = new DownloadSegment { Id = 0, StartOffset = 0, EndOffset = 999, State = SegmentState.Completed };
        var small = new DownloadSegment { Id = 1, StartOffset = 1000, EndOffset = 1999, State = SegmentState.Pending };
        var big = new DownloadSegment { Id = 2, StartOffset = 2000, EndOffset = 5999, State = SegmentState.Downloading };
        big.RecordDownloadedBytes(1000);
        var segments = new List<DownloadSegment> { done, small, big };

        // Big spans 2000-5999 with 1000 bytes done, so 3000 remain from offset 3000; halving cuts
        // at 4500, leaving the source ending at 4499 and the new segment covering 4500-5999.
        var decision = _splitter.TrySplit(segments, 8, 100);

        Assert.NotNull(decision);
        Assert.Same(big, decision.SourceSegment);
        Assert.Equal(4499, decision.TruncatedEndOffset);
        Assert.Equal((3, 4500L, 5999L, SegmentState.Pending), (decision.NewSegment.Id, decision.NewSegment.StartOffset, decision.NewSegment.EndOffset, decision.NewSegment.State));
        Assert.True(big.TryTruncateEnd(decision.TruncatedEndOffset));
        Assert.Equal(big.EndOffset + 1, decision.NewSegment.StartOffset);
        var snapshot = big.ToSnapshot();
        // Truncated, big covers 2000-4499, which is 2500 bytes; 1000 done makes 40 percent.
        Assert.Equal((2500L, 1000L, 40d), (snapshot.TotalBytes, snapshot.BytesDownloaded, snapshot.ProgressPercentage));
    }

    [Fact]
    public void DeclinesWhenNoSplitIsDue()
    {
        var pending = new DownloadSegment { Id = 0, StartOffset = 0, EndOffset = 999, State = SegmentState.Pending };
        var downloading = new DownloadSegment { Id = 1, StartOffset = 1000, EndOffset = 1999, State = SegmentState.Downloading };
        var segments = new List<DownloadSegment> { pending, downloading };

        Assert.Null(_splitter.TrySplit(segments, 2, 100));
        // The 1000-byte segments would split into 500-byte halves, which a threshold of 501
        // refuses and 500 allows in the last assertion.
        Assert.Null(_splitter.TrySplit(segments, 8, 501));
        Assert.Null(_splitter.TrySplit(new[] { pending }, 1, 100));
        Assert.NotNull(_splitter.TrySplit(segments, 3, 500));
    }

    [Fact]
    public void TryTruncateEnd_RefusesAPointBehindTheWorkerOrPastTheEnd()
    {
        var segment = new DownloadSegment { Id = 0, StartOffset = 0, EndOffset = 999, State = SegmentState.Downloading };
        segment.RecordDownloadedBytes(100);

        Assert.False(segment.TryTruncateEnd(99));
        Assert.False(segment.TryTruncateEnd(999));
        // With 100 bytes done the worker stands at offset 100, so 99 is behind it and 999 is the
        // current end; ending at 100 leaves one byte to fetch.
        Assert.True(segment.TryTruncateEnd(100));
        Assert.Equal(1, segment.RemainingBytes);
    }
}
