using VelsaNex.Core.Models;

namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Defines the contract for checksum computation and verification.
/// </summary>
public interface IChecksumVerifier
{
    /// <summary>
    /// Computes the hash of a file using the specified algorithm.
    /// </summary>
    /// <param name="filePath">The path to the file.</param>
    /// <param name="algorithm">The checksum algorithm to use.</param>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    /// <returns>The computed hash as a hexadecimal string.</returns>
    Task<string> ComputeHashAsync(string filePath, ChecksumAlgorithm algorithm, CancellationToken cancellationToken = default);

    /// <summary>
    /// Verifies a downloaded file against the provided hash.
    /// </summary>
    /// <param name="filePath">The path to the file to verify.</param>
    /// <param name="expectedChecksum">The expected checksum information.</param>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    Task VerifyAsync(string filePath, ChecksumInfo expectedChecksum, CancellationToken cancellationToken = default);
}
