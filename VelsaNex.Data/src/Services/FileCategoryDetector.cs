/*
 * Maps a file name to a download category by looking up its extension in a fixed table, and falls
 * back to General for anything not listed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VelsaNex.Data.Interfaces;
using VelsaNex.Data.Models;

namespace VelsaNex.Data.Services
{
    /// <summary>
    /// Detects a file's category from the extension of its name.
    /// </summary>
    public sealed class FileCategoryDetector : IFileCategoryDetector
    {
        /// <summary>
        /// Lookup is case-insensitive, so "Movie.MP4" and "movie.mp4" both resolve to Video; keys
        /// keep their leading dot because that is the form Path.GetExtension returns.
        /// </summary>
        private static readonly Dictionary<string, FileCategory> Categories = new(StringComparer.OrdinalIgnoreCase)
        {
            [".mp4"] = FileCategory.Video, [".mkv"] = FileCategory.Video, [".avi"] = FileCategory.Video, [".mov"] = FileCategory.Video, [".webm"] = FileCategory.Video,
            [".mp3"] = FileCategory.Audio, [".flac"] = FileCategory.Audio, [".wav"] = FileCategory.Audio, [".ogg"] = FileCategory.Audio, [".m4a"] = FileCategory.Audio,
            [".zip"] = FileCategory.Archive, [".rar"] = FileCategory.Archive, [".7z"] = FileCategory.Archive, [".gz"] = FileCategory.Archive, [".tar"] = FileCategory.Archive,
            [".pdf"] = FileCategory.Document, [".doc"] = FileCategory.Document, [".docx"] = FileCategory.Document, [".txt"] = FileCategory.Document, [".xlsx"] = FileCategory.Document,
            [".exe"] = FileCategory.Program, [".msi"] = FileCategory.Program, [".deb"] = FileCategory.Program, [".dmg"] = FileCategory.Program, [".apk"] = FileCategory.Program,
            [".jpg"] = FileCategory.Image, [".jpeg"] = FileCategory.Image, [".png"] = FileCategory.Image, [".gif"] = FileCategory.Image, [".webp"] = FileCategory.Image
        };

        /// <inheritdoc/>
        public FileCategory DetectCategory(string fileName)
        {
            // Only the last extension counts: "backup.tar.gz" yields ".gz" and so Archive. A name
            // with no extension, or one not in the table, yields General.
            return Categories.TryGetValue(Path.GetExtension(fileName), out var category) ? category : FileCategory.General;
        }
    }
}
