using VelsaNex.Core.Models;

namespace VelsaNex.Core.Exceptions;

/// <summary>
/// Represents an exception thrown when calculated file checksum does not match expected value.
/// </summary>
public sealed class ChecksumMismatchException : DownloadException
{
    /// <summary>
    /// Gets the absolute path of the corrupted / mismatched file.
    /// </summary>
    public string FilePath { get; }

    /// <summary>
    /// Gets the expected checksum.
    /// </summary>
    public string ExpectedHash { get; }

    /// <summary>
    /// Gets the calculated actual checksum.
    /// </summary>
    public string ActualHash { get; }

    /// <summary>
    /// Gets the hash algorithm name.
    /// </summary>
    public ChecksumAlgorithm Algorithm { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ChecksumMismatchException"/> class.
    /// </summary>
    public ChecksumMismatchException(string filePath, ChecksumAlgorithm algorithm, string expectedHash, string actualHash)
        : base($"Integrity check failed for '{filePath}'. Expected {algorithm} '{expectedHash}' but computed '{actualHash}'.", DownloadErrorKind.ChecksumMismatch)
    {
        // The message text is built in the base constructor call before these assignments, so it
        // embeds the arguments as passed; null hashes or path show as empty text there.
        FilePath = filePath;
        Algorithm = algorithm;
        // Expected and actual are kept in this order; swapping them at the call site would still
        // compile because both are strings.
        ExpectedHash = expectedHash;
        ActualHash = actualHash;
    }
}
