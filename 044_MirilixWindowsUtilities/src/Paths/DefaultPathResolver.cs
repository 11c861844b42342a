using System;
using System.Linq;
using System.IO;

using SysPath = System.IO.Path;
using System.Reflection;
using System.Security.AccessControl;
using Mirilix.Core.Utilities.Path;

namespace Mirilix.Windows.Utilities.Paths
{
    /// <summary>
    /// An IPathResolver implementation which handles extra-long Windows
    /// paths (260 characters or more) and ordinary ones.
    /// </summary>
    public class DefaultPathResolver : IPathResolver
    {
        private static string _SourceRootDirectory;

        /// <summary>
        /// <param name="pPath">The original path to be processed.</param>
        /// Calculates the directory name of the specified path.
        /// </summary>
        public string GetDirectoryName(string pPath)
        {
            // Win32 path parsing is avoided for forward slashes or lengths of 260 characters or
            // more. Exactly 259 characters still goes to Win32.
            bool lContainsForwardSlashes = pPath.Contains('/');
            bool lIsExtraLongPath = pPath.Length >= 260;

            if (lContainsForwardSlashes || lIsExtraLongPath)
            {
                return GetDirectoryNameAlternative(pPath);
            }
            else
            {
                return GetDirectoryNameFromWin32(pPath);
            }
        }

        /// <summary>
        /// An alternative way to calculate the directory name when the
        /// specified file path contains forward slashes, or the path
        /// is longer than an ordinary Win32 path, restricted by MAX_PATH restrictions.
        /// </summary>
        private string GetDirectoryNameAlternative(string pPath)
        {
            string lPath;
            
            // The URI route runs first. The manual split is used only when it yields null or
            // empty, for example for a relative path that cannot become an absolute URI.
            lPath = GetDirectoryNameFromUri(pPath);
            if (string.IsNullOrEmpty(lPath))
            {
                lPath = GetDirectoryNameFromPartialPath(pPath);
            }

            return lPath;
        }

        /// <summary>
        /// Calculates the directory name using the .NET via the Win32 API.
        /// </summary>
        private string GetDirectoryNameFromWin32(string pPath)
        {
            return SysPath.GetDirectoryName(pPath);
        }      

        /// <summary>
        /// Calculates the directory name using super-weird .NET URI class,
        /// because it yields to forward slashes and long paths, but it is
        /// NOT super-accurate in all cases.
        /// </summary>
        private string GetDirectoryNameFromUri(string pPath)
        {
            Uri lUrl = null;
            if (!Uri.TryCreate(pPath, UriKind.Absolute, out lUrl))
            {
                return null;
            }

            // Resolving "." against the URI drops the last segment, giving the folder with a
            // trailing slash.
            Uri lUriDir = new Uri(lUrl, ".");
            // File URIs are turned back into a backslash path. Other schemes keep their URI text,
            // unescaped.
            string lFilePath = lUrl.IsFile
                ? lUriDir.LocalPath.Replace("/", "\\")
                : Uri.UnescapeDataString(lUriDir.ToString());

            // Trailing separators are removed, so "C:/a/b/c.txt" gives "C:\a\b".
            return lFilePath.TrimEnd(new char[] { '\\', '/' });
        }

        /// <summary>
        /// Calculates the directory name by parsing the forward or
        /// backward slashes manually.
        /// </summary>
        private string GetDirectoryNameFromPartialPath(string pPath)
        {
            char lPathDelimiter;
            // Any forward slash makes '/' the only delimiter. In a mixed path, backslashes then
            // stay inside the components.
            if (pPath.Contains("/"))
            {
                lPathDelimiter = '/';
            }
            else
            {
                lPathDelimiter = '\\';
            }

            string[] lPathComponents = pPath.Split(lPathDelimiter);
            // Drops the last component. A path with no delimiter gives an empty string, and "a/b/"
            // gives "a/b".
            lPathComponents = lPathComponents.Take(lPathComponents.Length - 1).ToArray();
            return string.Join(lPathDelimiter.ToString(), lPathComponents);
        }       

        /// <summary>
        /// Gets the base directory path for the root of Pro2's source.
        /// 
        /// An additional suffix can be supplied via pSuffix.
        /// </summary>
        /// <param name="pSuffix">The additional suffix path to append to the final path name.</param>
        public static string GetSourceRootDirectory(string pSuffix = null)
        {
            string lPath = null;

            try
            {
                // The root is found once and cached in a static field that every instance shares.
                if (string.IsNullOrEmpty(_SourceRootDirectory))
                {
                    //
                    // NOTE: This is by far the most fragile part of the
                    // code, but works in practice in most circumstances.
                    // 
                    // Need to update whenever a Studio solution structure
                    // is not in the hierarchy it is right now.
                    //
                    string lCodeBase = Assembly.GetExecutingAssembly().CodeBase;
                    string lCodePath = lCodeBase.Replace("file:///", "");
                    // Walks up the folder tree until it reaches a folder named exactly "Source",
                    // compared case-sensitively. If no such ancestor exists it returns null.
                    do
                    {
                        if (string.IsNullOrEmpty(lCodePath))
                        {
                            return null;
                        }

                        lCodePath = SysPath.GetDirectoryName(lCodePath);
                    }
                    while (SysPath.GetFileName(lCodePath) != "Source");

                    // The cached root is the parent of the "Source" folder, not the folder itself.
                    _SourceRootDirectory = SysPath.GetDirectoryName(lCodePath);
                    if (string.IsNullOrEmpty(_SourceRootDirectory))
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(pSuffix))
                {
                    lPath = _SourceRootDirectory;
                }
                else
                {
                    lPath = SysPath.Combine(_SourceRootDirectory, pSuffix);
                }
            }
            catch (Exception)
            {
                //
                // We don't care because we know this is a
                // cosmetic operation, and if it doesn't work,
                // that is OK, because Pro2 will prompt the user
                // for the path to the files if necessary.
                // 
            }

            // Returns null when any step threw an exception.
            return lPath;
        }

        /// <summary>
        /// <see cref="GetSourceRootDirectory(string)"/>
        /// 
        /// IPathResolver implementations.
        /// </summary>
        public string GetSourceRootDirectoryPath(string pSuffix = null)
        {
            return GetSourceRootDirectory(pSuffix);
        }

        /// <summary>
        /// Gets the temporary path for the current user session.
        /// </summary>
        public string GetTemporaryPath()
        {
            return SysPath.GetTempPath();
        }
    }
}
