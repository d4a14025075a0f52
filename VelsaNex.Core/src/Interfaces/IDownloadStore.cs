using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for storing and loading download metadata for resume capability.
/// </summary>
public interface IDownloadStore
{
    /// <summary>
    /// Saves download metadata to the specified path.
    /// </summary>
    /// <param name="storagePath">The path to store the metadata.</param>
    /// <param name="metadata">The metadata to save.</param>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    Task SaveMetadataAsync(string storagePath, DownloadMetadata metadata, CancellationToken cancellationToken = default);

    /// <summary>
    /// Loads download metadata from the specified path.
    /// </summary>
    /// <param name="storagePath">The path where metadata is stored.</param>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    /// <returns>The metadata, or null if not found.</returns>
    Task<DownloadMetadata?> LoadMetadataAsync(string storagePath, CancellationToken cancellationToken = default);

    /// <summary>
    /// Deletes download metadata at the specified path.
    /// </summary>
    /// <param name="storagePath">The path where metadata is stored.</param>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    Task DeleteMetadataAsync(string storagePath, CancellationToken cancellationToken = default);
}
