using VelsaNex.Data.Models;

namespace VelsaNex.Data.Interfaces;

/// <summary>
/// Defines the contract for sorting downloads into categories by file name.
/// </summary>
public interface IFileCategoryDetector
{
    /// <summary>
    /// Detects the category of a file from its name.
    /// </summary>
    /// <param name="fileName">The file name.</param>
    /// <returns>The file's category.</returns>
    FileCategory DetectCategory(string fileName);
}
