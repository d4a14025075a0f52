using VelsaNex.Core.Interfaces;
using VelsaNex.Core.Models;

namespace VelsaNex.Core.Services
{
    /// <summary>
    /// Feature gating service implementation for the simple free tier version.
    /// All advanced features are disabled.
    /// </summary>
    public sealed class FreeTierFeatureService : IFeatureService
    {
        /// <inheritdoc/>
        public bool IsEnabled(Feature feature)
        {
            return false;
        }

        /// <inheritdoc/>
        public int GetMaxConnections()
        {
            return 8;
        }
    }
}
