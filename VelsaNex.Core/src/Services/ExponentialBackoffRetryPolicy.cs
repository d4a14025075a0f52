/*
 * Decides whether a failed segment attempt is retried and after what wait. Evaluate classifies the
 * exception or HTTP status into an error kind, refuses terminal kinds and attempts past the limit,
 * and then takes the delay from a Retry-After header or from a capped exponential backoff with up
 * to 25% jitter. WaitAsync sleeps through the injected clock, which also supplies the current time
 * for Retry-After dates; the clock and the random source can both be replaced through the
 * constructor.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using VelsaNex.Core.Exceptions;
using VelsaNex.Core.Interfaces;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Services
{
    /// <summary>
    /// Exponential backoff retry policy representing standard download retry strategy with exponential backoff, jitter, and Retry-After compliance.
    /// </summary>
    public sealed class ExponentialBackoffRetryPolicy : IRetryPolicy
    {
        private readonly IClock _clock;
        private readonly Random _random;
        private readonly TimeSpan _baseDelay;
        private readonly TimeSpan _maxDelay;

        /// <inheritdoc/>
        public int MaxRetriesPerSegment { get; }

        public ExponentialBackoffRetryPolicy(
            int maxRetriesPerSegment = 5,
            TimeSpan? baseDelay = null,
            TimeSpan? maxDelay = null,
            IClock? clock = null,
            Random? random = null)
        {
            // Negative limits become 0, so every attemptCount of 1 or more is then refused.
            MaxRetriesPerSegment = Math.Max(0, maxRetriesPerSegment);
            _baseDelay = baseDelay ?? TimeSpan.FromSeconds(1);
            _maxDelay = maxDelay ?? TimeSpan.FromSeconds(30);
            _clock = clock ?? SystemClock.Instance;
            _random = random ?? new Random();
        }

        /// <inheritdoc/>
        public RetryDecision Evaluate(Exception? exception, int attemptCount, HttpResponseMessage? response = null)
        {
            // Classification runs before the attempt check, so a terminal error is reported under
            // its own kind even when the retry budget is also used up.
            var errorKind = ClassifyError(exception, response);

            // Terminal, non-retryable error classes
            if (errorKind is DownloadErrorKind.DiskFull or
                DownloadErrorKind.FileChanged or
                DownloadErrorKind.ChecksumMismatch or
                DownloadErrorKind.Cancelled or
                DownloadErrorKind.ServerRefused or
                DownloadErrorKind.NotFound or
                DownloadErrorKind.AuthRequired)
            {
                return new RetryDecision(false, TimeSpan.Zero, errorKind, $"Error kind '{errorKind}' is non-retryable.");
            }

            // Strict greater-than means that with the default limit of 5, attempts 1 through 5 may
            // retry and attempt 6 is refused.
            if (attemptCount > MaxRetriesPerSegment)
            {
                return new RetryDecision(false, TimeSpan.Zero, errorKind, $"Maximum segment retries ({MaxRetriesPerSegment}) exceeded on attempt {attemptCount}.");
            }

            // Check for Retry-After header in response
            TimeSpan? retryAfterDelay = null;
            if (response?.Headers.RetryAfter is not null)
            {
                // The seconds form wins. A date is turned into a wait measured from the clock's
                // current time, and a date already past falls back to a one-second wait.
                if (response.Headers.RetryAfter.Delta.HasValue)
                {
                    retryAfterDelay = response.Headers.RetryAfter.Delta.Value;
                }
                else if (response.Headers.RetryAfter.Date.HasValue)
                {
                    var delta = response.Headers.RetryAfter.Date.Value - _clock.UtcNow;
                    retryAfterDelay = delta > TimeSpan.Zero ? delta : TimeSpan.FromSeconds(1);
                }
            }

            TimeSpan delay;
            if (retryAfterDelay.HasValue)
            {
                // A server-supplied delay is used as given, without jitter and without the
                // maxDelay cap.
                delay = retryAfterDelay.Value;
            }
            else
            {
                // Exponential backoff: base * 2^(attempt-1)
                double backoffMultiplier = Math.Pow(2, Math.Max(0, attemptCount - 1));
                // With the defaults, attempt 4 gives 1s × 2^3 = 8s, while attempt 6 would give 32s
                // and is capped to 30s; attempts 0 and 1 both use multiplier 1.
                double cappedMillis = Math.Min(_baseDelay.TotalMilliseconds * backoffMultiplier, _maxDelay.TotalMilliseconds);

                // Jitter multiplier between 1.0 and 1.25, kept under the cap
                double jitterMultiplier = 1.0 + (_random.NextDouble() * 0.25);
                // Jitter is applied after the cap and the result is capped again, so 8s becomes
                // something between 8 and 10s while a capped 30s stays at 30s.
                delay = TimeSpan.FromMilliseconds(Math.Min(cappedMillis * jitterMultiplier, _maxDelay.TotalMilliseconds));
            }

            return new RetryDecision(true, delay, errorKind, $"Retry attempt {attemptCount}/{MaxRetriesPerSegment} scheduled after {delay.TotalSeconds:F2}s for error '{errorKind}'.");
        }

        /// <inheritdoc/>
        public Task WaitAsync(TimeSpan delay, CancellationToken cancellationToken = default)
        {
            // Waiting through the clock instead of Task.Delay lets an injected clock control how
            // long retries actually pause.
            return _clock.DelayAsync(delay, cancellationToken);
        }

        /// <summary>
        /// Order matters: the four specific exception types come first, then a DownloadException's
        /// own kind unless it is Unknown, then the response status. Everything else, including no
        /// exception and no response, becomes Network, which Evaluate treats as retryable.
        /// </summary>
        private static DownloadErrorKind ClassifyError(Exception? exception, HttpResponseMessage? response)
        {
            if (exception is DiskFullException) return DownloadErrorKind.DiskFull;
            if (exception is FileChangedException) return DownloadErrorKind.FileChanged;
            if (exception is ChecksumMismatchException) return DownloadErrorKind.ChecksumMismatch;
            if (exception is AuthenticationRequiredException) return DownloadErrorKind.AuthRequired;

            if (exception is DownloadException dEx && dEx.ErrorKind != DownloadErrorKind.Unknown)
            {
                return dEx.ErrorKind;
            }

            if (response is not null)
            {
                // Status codes not listed here fall through to the exception checks below.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.ProxyAuthenticationRequired:
                        return DownloadErrorKind.AuthRequired;
                    case HttpStatusCode.Forbidden:
                        return DownloadErrorKind.ServerRefused;
                    case HttpStatusCode.NotFound:
                    case HttpStatusCode.Gone:
                        return DownloadErrorKind.NotFound;
                    case HttpStatusCode.TooManyRequests:
                        return DownloadErrorKind.TooManyRequests;
                    case HttpStatusCode.ServiceUnavailable:
                        return DownloadErrorKind.ServerUnavailable;
                }
            }

            if (exception is HttpRequestException || exception is SocketException || exception is TimeoutException || exception is IOException)
            {
                return DownloadErrorKind.Network;
            }

            return DownloadErrorKind.Network;
        }
    }
}
