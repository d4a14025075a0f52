/*
 * Two case-insensitive, source-generated patterns find filename parameters: filename* yields
 * charset, language and raw value groups; plain filename yields a quoted (quotes kept) or bare
 * value.
 */
using System.Text.RegularExpressions;

namespace VelsaNex.Core.Protocol.Rendering
{
    internal static partial class UrlTransformRegexes
    {
        [GeneratedRegex(@"filename\*\s*=\s*(?<charset>[^']+)'(?<lang>[^']*)'(?<value>[^;\s]+)", RegexOptions.IgnoreCase)]
        public static partial Regex FilenameStarRegex();

        [GeneratedRegex(@"filename\s*=\s*(?<value>""[^""]*""|[^;\s]+)", RegexOptions.IgnoreCase)]
        public static partial Regex FilenameRegex();
    }
}
