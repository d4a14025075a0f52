namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the checksum algorithms supported for post-download verification.
/// </summary>
public enum ChecksumAlgorithm
{
    /// <summary>
    /// Message Digest algorithm 5 (legacy, not recommended for security).
    /// </summary>
    MD5,

    /// <summary>
    /// Secure Hash Algorithm 1 (legacy, not recommended for security).
    /// </summary>
    SHA1,

    /// <summary>
    /// Secure Hash Algorithm 256.
    /// </summary>
    SHA256
}
