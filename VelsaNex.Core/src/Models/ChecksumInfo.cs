namespace VelsaNex.Core.Models;

/// <summary>
/// Represents the checksum a downloaded file is expected to match.
/// </summary>
/// <param name="Algorithm">The hash algorithm.</param>
/// <param name="ExpectedHash">The expected hash as a hexadecimal string.</param>
public sealed record ChecksumInfo(
    ChecksumAlgorithm Algorithm,
    string ExpectedHash
);
