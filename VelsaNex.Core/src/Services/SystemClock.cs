using System;
using System.Threading;
using System.Threading.Tasks;
using VelsaNex.Core.Interfaces;

namespace VelsaNex.Core.Services
{
    /// <summary>
    /// The real clock: the system's UTC time and real delays.
    /// </summary>
    public sealed class SystemClock : IClock
    {
        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        public static SystemClock Instance { get; } = new();

        /// <inheritdoc/>
        public DateTimeOffset UtcNow => DateTimeOffset.UtcNow;

        /// <inheritdoc/>
        public Task DelayAsync(TimeSpan delay, CancellationToken cancellationToken = default)
        {
            return Task.Delay(delay, cancellationToken);
        }
    }
}
