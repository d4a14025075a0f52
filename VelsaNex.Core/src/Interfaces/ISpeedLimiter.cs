namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines a network bandwidth throttling contract.
/// </summary>
public interface ISpeedLimiter
{
    /// <summary>
    /// Gets the maximum allowed bandwidth in bytes per second.
    /// A value of 0 or negative indicates that bandwidth limiting is disabled.
    /// </summary>
    long MaxBytesPerSecond { get; set; }

    /// <summary>
    /// Asynchronously waits as needed to ensure the requested bandwidth usage complies with the configured rate.
    /// </summary>
    /// <param name="byteCount">The number of bytes about to be read or written.</param>
    /// <param name="cancellationToken">Cancellation token to abort waiting.</param>
    /// <returns>A <see cref="ValueTask"/> completing when bandwidth allocation permits the transfer.</returns>
    ValueTask WaitAsync(int byteCount, CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a value indicating whether speed limiting is currently active.
    /// </summary>
    public bool IsLimited => MaxBytesPerSecond > 0;
}
