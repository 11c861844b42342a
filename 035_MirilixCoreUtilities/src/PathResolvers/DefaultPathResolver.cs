/*
 * Finds the nearest ancestor folder named Source above the executing assembly, caches the
 * directory that contains it as the root, and joins an optional suffix onto that root.
 */
using System;
using System.IO;
using System.Reflection;

namespace Mirilix.Core.Utilities.PathResolvers
{
    public static class DefaultPathResolver
    {
        private static string _SourceRootDirectory;

        public static string GetSourceRootDirectory(string pSuffix = null)
        {
            string result = null;
            try
            {
                if (string.IsNullOrEmpty(_SourceRootDirectory))
                {
                    // CodeBase is a file URI, and removing the scheme prefix leaves a local path
                    // that can be walked upward.
                    string text = Assembly.GetExecutingAssembly().CodeBase.Replace(@"file:///", "");
                    while (true)
                    {
                        // At a drive root GetDirectoryName returns null, so running out of parents
                        // without meeting Source ends here with null.
                        if (string.IsNullOrEmpty(text))
                        {
                            return null;
                        }
                        text = Path.GetDirectoryName(text);
                        if (Path.GetFileName(text) == "Source")
                        {
                            break;
                        }
                    }
                    _SourceRootDirectory = Path.GetDirectoryName(text);
                    if (string.IsNullOrEmpty(_SourceRootDirectory))
                    {
                        return null;
                    }
                }
                // An empty suffix returns the root. A suffix that starts with three dots and a
                // backslash drops those four characters and joins under the root's parent, so root
                // C:\a\b with ...\x gives C:\a\x. Any other suffix joins under the root, and any
                // exception leaves the result null.
                if (string.IsNullOrEmpty(pSuffix))
                {
                    result = _SourceRootDirectory;
                }
                else if (pSuffix.EndsWith(@"\"))
                {
                    result = Path.Combine(_SourceRootDirectory, pSuffix);
                }
                else if (pSuffix.StartsWith(@"...\"))
                {
                    result = Path.Combine(Path.GetDirectoryName(_SourceRootDirectory), pSuffix.Substring(4));
                }
                else
                {
                    result = Path.Combine(_SourceRootDirectory, pSuffix);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
