namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Abstraction for checking available disk space.
/// </summary>
public interface IDiskSpaceChecker
{
    /// <summary>
    /// Checks if there is sufficient free disk space for the given path.
    /// </summary>
    /// <param name="targetPath">The target file or directory path.</param>
    /// <param name="requiredBytes">The number of bytes required.</param>
    /// <param name="availableBytes">The number of bytes currently available.</param>
    /// <returns>True if there's enough free space; otherwise, false.</returns>
    bool HasEnoughFreeSpace(string targetPath, long requiredBytes, out long availableBytes);
}
