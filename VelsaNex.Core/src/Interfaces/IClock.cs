namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Abstraction for time-related operations to support testing.
/// </summary>
public interface IClock
{
    /// <summary>
    /// Gets the current UTC time.
    /// </summary>
    DateTimeOffset UtcNow { get; }

    /// <summary>
    /// Delays execution for a specified duration.
    /// </summary>
    /// <param name="delay">The delay duration.</param>
    /// <param name="cancellationToken">A token to cancel the delay.</param>
    Task DelayAsync(TimeSpan delay, CancellationToken cancellationToken = default);
}
