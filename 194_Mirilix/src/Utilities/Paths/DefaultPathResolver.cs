/*
 * Resolves the parent directory of either a local path or a URI-like string, and finds a root
 * directory by walking up from the executing assembly's location. Strings containing '/' or of 260
 * or more characters go through URI parsing, with a plain string split as fallback; all others use
 * Path.GetDirectoryName. The root lookup stops at the first ancestor folder whose name matches a
 * decoded constant, and the parent of that folder is cached in a static field for later calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirilix.Core.Utilities.Path;

namespace Mirilix.Utilities.Paths
{
    public class DefaultPathResolver : IPathResolver
    {
        private static string SourceRootDirectory = null;

        public string GetDirectoryName(string pPath)
        {
            // A null pPath throws here.
            if (pPath.Contains('/') || pPath.Length >= 260)
            {
                return GetURIDirectory(pPath);
            }
            else
            {
                return GetPathDirectory(pPath);
            }
        }

        private string GetURIDirectory(string pPath)
        {
            // Falls back to splitting the string when Uri parsing fails or gives an empty result.
            string directoryPath = GetUriDirectoryDotNet(pPath);
            if (string.IsNullOrEmpty(directoryPath))
            {
                directoryPath = GetUriDirectoryPassed(pPath);
            }
            return directoryPath;
        }

        private string GetPathDirectory(string pPath)
        {
            return Path.GetDirectoryName(pPath);
        }

        private string GetUriDirectoryDotNet(string pPath)
        {
            Uri uri = null;
            if (Uri.TryCreate(pPath, UriKind.Absolute, out uri))
            {
                // Resolving a relative reference against the URI gives its parent directory. For
                // file URIs the local path has one decoded character replaced; other URIs are
                // unescaped, and trailing separators are trimmed from both.
                Uri dirUri = new Uri(uri, LookupStrings.DecodeString("ᒗ"));
                string unescapedDirUri = uri.IsFile ? dirUri.LocalPath.Replace(LookupStrings.DecodeString("ᒘ"), LookupStrings.DecodeString("ᓅ")) : Uri.UnescapeDataString(dirUri.ToString());
                return unescapedDirUri.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }

            return null;
        }

        /// <summary>
        /// Drops the last segment after splitting on the chosen separator, so "a/b/c" becomes
        /// "a/b". A string with no separator is a single segment and yields an empty string.
        /// </summary>
        private string GetUriDirectoryPassed(string pPath)
        {
            char slash = (pPath.Contains(LookupStrings.DecodeString("ᒘ"))) ? '/' : '\\';
            var directories = pPath.Split(slash);
            directories = directories.Take(directories.Length - 1).ToArray();
            return string.Join(slash.ToString(), directories);
        }

        public static string GetSourceRootDirectory(string pSuffix = null)
        {
            string path = null;
            try
            {
                // The walk runs only until the cache is filled; a failed walk returns null without
                // caching, so the next call walks again.
                if (string.IsNullOrEmpty(SourceRootDirectory))
                {
                    string assemblyDirectory = Assembly.GetExecutingAssembly().CodeBase.Replace(LookupStrings.DecodeString("ᓏᓒᓕᓎᒣᒘᒘᒘ"), LookupStrings.DecodeString(""));

                    do
                    {
                        // Path.GetDirectoryName returns null at a root, so the walk ends with null
                        // once it climbs past the top without a match.
                        if (string.IsNullOrEmpty(assemblyDirectory))
                        {
                            return null;
                        }
                        assemblyDirectory = Path.GetDirectoryName(assemblyDirectory);
                    } while (Path.GetFileName(assemblyDirectory) != LookupStrings.DecodeString("ᒼᓘᓞᓛᓌᓎ"));
                    SourceRootDirectory = Path.GetDirectoryName(assemblyDirectory);

                    if (string.IsNullOrEmpty(SourceRootDirectory))
                    {
                        return null;
                    }
                }


                if (string.IsNullOrEmpty(pSuffix))
                {
                    path = SourceRootDirectory;
                }
                else if (pSuffix.EndsWith(LookupStrings.DecodeString("ᓅ")))
                {
                    path = Path.Combine(SourceRootDirectory, pSuffix) + LookupStrings.DecodeString("ᓅ");
                }
                else
                {
                    path = Path.Combine(SourceRootDirectory, pSuffix);
                }
            }
            catch (Exception)
            {
            }
            return path;
        }

        public string GetSourceRootDirectoryPath(string pSuffix = null)
        {
            return DefaultPathResolver.GetSourceRootDirectory(pSuffix);
        }
    }
}
