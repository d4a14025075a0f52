namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Abstraction for calculating download speed and ETA.
/// </summary>
public interface ISpeedCalculator
{
    /// <summary>
    /// Records the total bytes downloaded at a given timestamp and returns snapshot data.
    /// </summary>
    /// <param name="totalBytesDownloaded">The total number of bytes downloaded so far.</param>
    /// <returns>The instantaneous speed in bytes per second.</returns>
    double RecordProgress(long totalBytesDownloaded);

    /// <summary>
    /// Resets the calculator for a new download session.
    /// </summary>
    void Reset();
}
