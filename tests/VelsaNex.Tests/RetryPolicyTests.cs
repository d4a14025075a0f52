/*
 * Tests retry decisions: network errors retried with growing, capped delays until the attempt
 * limit, the listed terminal kinds not retried, Retry-After honoured as a delta or a date, and
 * exceptions carrying their kinds. FakeClock fixes the current time and records delays without
 * waiting; MaxRandom pins the random draw near its top so capped delays are exact.
 */
using System.Net;
using System.Net.Http.Headers;
using VelsaNex.Core.Exceptions;
using VelsaNex.Core.Interfaces;
using VelsaNex.Core.Models;
using VelsaNex.Core.Services;

namespace VelsaNex.Tests;

public sealed class RetryPolicyTests
{
    /// <summary>
    /// FakeClock reports this instant and the date-form Retry-After is built from it, so the
    /// computed wait is exact.
    /// </summary>
    private static readonly DateTimeOffset Now = new(2026, 6, 1, 12, 0, 0, TimeSpan.Zero);

    [Fact]
    public void NetworkError_IsRetriedWithExponentialBackoffUnderTheCap()
    {
        var policy = new ExponentialBackoffRetryPolicy(5, TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1));

        var decision = policy.Evaluate(new HttpRequestException("reset"), 3);

        Assert.True(decision.ShouldRetry);
        Assert.Equal(DownloadErrorKind.Network, decision.ErrorKind);
        // With a 100 ms base, attempt 3 is asserted between 400 and 500 ms, which fits 100 times 2
        // squared plus up to one base of random extra.
        Assert.InRange(decision.Delay.TotalMilliseconds, 400, 500);
        // Eight attempts in, doubling from 100 ms far exceeds 1 s, so even with the draw at 0.999
        // the delay is held at exactly the 1 s maximum.
        var capped = new ExponentialBackoffRetryPolicy(10, TimeSpan.FromMilliseconds(100), TimeSpan.FromSeconds(1), random: new MaxRandom())
            .Evaluate(new TimeoutException(), 8);
        Assert.Equal(TimeSpan.FromSeconds(1), capped.Delay);
        // Attempt 6 is past the 5 this policy allows, so the same error is no longer retried.
        Assert.False(policy.Evaluate(new HttpRequestException("reset"), 6).ShouldRetry);
    }

    [Fact]
    public void TerminalKinds_AreNotRetried()
    {
        var policy = new ExponentialBackoffRetryPolicy();
        // A null exception leaves the response status alone to decide the kind; 403 maps to
        // ServerRefused while 401 maps to AuthRequired.
        var cases = new (Exception? Exception, HttpStatusCode? Status, DownloadErrorKind Kind)[]
        {
            (null, HttpStatusCode.Unauthorized, DownloadErrorKind.AuthRequired),
            (null, HttpStatusCode.Forbidden, DownloadErrorKind.ServerRefused),
            (null, HttpStatusCode.NotFound, DownloadErrorKind.NotFound),
            (new DiskFullException("/tmp", 10, 1), null, DownloadErrorKind.DiskFull),
            (new FileChangedException("changed", "\"a\"", "\"b\""), null, DownloadErrorKind.FileChanged),
            (new ChecksumMismatchException("f", ChecksumAlgorithm.SHA256, "aa", "bb"), null, DownloadErrorKind.ChecksumMismatch),
            (new DownloadException("stop", DownloadErrorKind.Cancelled), null, DownloadErrorKind.Cancelled),
        };

        foreach (var (exception, status, kind) in cases)
        {
            // A using declaration accepts null, so cases without a status dispose nothing.
            using var response = status is null ? null : new HttpResponseMessage(status.Value);
            var decision = policy.Evaluate(exception, 1, response);
            Assert.False(decision.ShouldRetry);
            Assert.Equal(kind, decision.ErrorKind);
        }
    }

    [Fact]
    public void RetryAfter_SetsTheDelay_AsDeltaOrDateFromTheClock()
    {
        var policy = new ExponentialBackoffRetryPolicy(clock: new FakeClock());
        using var delta = new HttpResponseMessage(HttpStatusCode.ServiceUnavailable);
        delta.Headers.RetryAfter = new RetryConditionHeaderValue(TimeSpan.FromSeconds(7));
        using var date = new HttpResponseMessage(HttpStatusCode.TooManyRequests);
        date.Headers.RetryAfter = new RetryConditionHeaderValue(Now.AddSeconds(20));

        var fromDelta = policy.Evaluate(null, 1, delta);
        var fromDate = policy.Evaluate(null, 1, date);

        // Retry-After replaces the backoff: the delta gives exactly 7 s, and a date 20 s after the
        // clock's now gives 20 s, with no random extra.
        Assert.Equal((true, TimeSpan.FromSeconds(7), DownloadErrorKind.ServerUnavailable), (fromDelta.ShouldRetry, fromDelta.Delay, fromDelta.ErrorKind));
        Assert.Equal((true, TimeSpan.FromSeconds(20), DownloadErrorKind.TooManyRequests), (fromDate.ShouldRetry, fromDate.Delay, fromDate.ErrorKind));
    }

    [Fact]
    public void Exceptions_CarryTheirKind_AndRangeFailuresKeepTheMappedKind()
    {
        Assert.Equal(DownloadErrorKind.DiskFull, new DiskFullException("/data", 100, 5).ErrorKind);
        Assert.Equal(DownloadErrorKind.AuthRequired, new AuthenticationRequiredException("login", HttpStatusCode.Forbidden).ErrorKind);
        // The range exception maps its status: 407 to AuthRequired, 410 to NotFound, and a 200
        // answer to a ranged request to Network.
        Assert.Equal(DownloadErrorKind.AuthRequired, new InvalidRangeResponseException("auth", HttpStatusCode.ProxyAuthenticationRequired).ErrorKind);
        Assert.Equal(DownloadErrorKind.NotFound, new InvalidRangeResponseException("gone", HttpStatusCode.Gone).ErrorKind);
        Assert.Equal(DownloadErrorKind.Network, new InvalidRangeResponseException("ignored range", HttpStatusCode.OK, "bytes 0-9/10").ErrorKind);

        // The kind mapped from 429 keeps the failure retryable.
        var decision = new ExponentialBackoffRetryPolicy().Evaluate(new InvalidRangeResponseException("slow down", HttpStatusCode.TooManyRequests), 1);

        Assert.True(decision.ShouldRetry);
        Assert.Equal(DownloadErrorKind.TooManyRequests, decision.ErrorKind);
    }

    [Fact]
    public async Task WaitAsync_WaitsOnTheGivenClock()
    {
        var clock = new FakeClock();

        // FakeClock completes at once, so the five-minute wait costs nothing and is only recorded.
        await new ExponentialBackoffRetryPolicy(clock: clock).WaitAsync(TimeSpan.FromMinutes(5));

        Assert.Equal(TimeSpan.FromMinutes(5), Assert.Single(clock.Delays));
    }

    private sealed class FakeClock : IClock
    {
        public List<TimeSpan> Delays { get; } = new();

        public DateTimeOffset UtcNow => Now;

        public Task DelayAsync(TimeSpan delay, CancellationToken cancellationToken = default)
        {
            Delays.Add(delay);
            return Task.CompletedTask;
        }
    }

    private sealed class MaxRandom : Random
    {
        public override double NextDouble() => 0.999;
    }
}
