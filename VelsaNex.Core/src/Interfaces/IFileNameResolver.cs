namespace VelsaNex.Core.Interfaces;

/// <summary>
/// Provides functionality for resolving and sanitizing file names from URLs and headers.
/// </summary>
public interface IFileNameResolver
{
    /// <summary>
    /// Resolves the file name to use for a download from various sources.
    /// </summary>
    /// <param name="finalUrl">The final URL after redirects.</param>
    /// <param name="contentDispositionHeader">The Content-Disposition header value.</param>
    /// <param name="explicitFileName">An explicitly specified file name.</param>
    /// <returns>The resolved file name.</returns>
    string ResolveFileName(Uri finalUrl, string? contentDispositionHeader = null, string? explicitFileName = null);

    /// <summary>
    /// Sanitizes a file name to remove invalid characters.
    /// </summary>
    /// <param name="fileName">The file name to sanitize.</param>
    /// <returns>The sanitized file name.</returns>
    string SanitizeFileName(string fileName);

    /// <summary>
    /// Generates a unique file name by appending a number if the file already exists.
    /// </summary>
    /// <param name="destinationDirectory">The directory where the file would be saved.</param>
    /// <param name="fileName">The original file name.</param>
    /// <returns>A unique file name that doesn't conflict with existing files.</returns>
    string DeduplicateFileName(string destinationDirectory, string fileName);
}
