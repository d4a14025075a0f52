using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for retry policies based on error classification and response analysis.
/// </summary>
public interface IRetryPolicy
{
    /// <summary>
    /// Gets the maximum number of retries allowed per segment.
    /// </summary>
    int MaxRetriesPerSegment { get; }

    /// <summary>
    /// Evaluates whether to retry an operation based on a fault or response.
    /// </summary>
    /// <param name="exception">The exception that occurred, or null if a response was not successful.</param>
    /// <param name="attemptCount">The current attempt number (1-based).</param>
    /// <param name="response">The HTTP response, if available.</param>
    /// <returns>A retry decision.</returns>
    RetryDecision Evaluate(Exception? exception, int attemptCount, HttpResponseMessage? response = null);

    /// <summary>
    /// Waits for the specified delay, respecting cancellation.
    /// </summary>
    Task WaitAsync(TimeSpan delay, CancellationToken cancellationToken = default);
}
