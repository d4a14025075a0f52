namespace VelsaNex.Data.Models;

/// <summary>
/// Represents the category a download is sorted into by its file type.
/// </summary>
public enum FileCategory
{
    /// <summary>Any file of no other category.</summary>
    General = 0,

    /// <summary>Video files.</summary>
    Video = 1,

    /// <summary>Audio files.</summary>
    Audio = 2,

    /// <summary>Compressed archives.</summary>
    Archive = 3,

    /// <summary>Documents.</summary>
    Document = 4,

    /// <summary>Programs and installers.</summary>
    Program = 5,

    /// <summary>Images.</summary>
    Image = 6
}
