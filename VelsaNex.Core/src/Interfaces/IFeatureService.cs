using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for feature gating based on plan or license.
/// </summary>
public interface IFeatureService
{
    /// <summary>
    /// Checks if a specific feature is enabled.
    /// </summary>
    /// <param name="feature">The feature to check.</param>
    /// <returns>True if the feature is enabled; otherwise, false.</returns>
    bool IsEnabled(Feature feature);

    /// <summary>
    /// Gets the maximum number of connections allowed.
    /// </summary>
    /// <returns>The maximum number of connections.</returns>
    int GetMaxConnections();
}
