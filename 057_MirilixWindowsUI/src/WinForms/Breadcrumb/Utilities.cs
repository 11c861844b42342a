namespace Mirilix.Windows.UI.WinForms.Breadcrumb
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Path helpers that treat backslash as the separator when building or joining paths.
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// Splits up a specified path into the individual path parts
        /// </summary>
        /// <param name="path">Path to split up</param>
        /// <returns>List of the individual path parts</returns>
        internal static List<string> SplitPath(string path)
        {
            var lParts = new List<string>();

            if (path != null)
            {
                // Both slash kinds split the path and empty entries are dropped, so "C:\\a\\\\b\\"
                // gives C:, a, b. A null path gives an empty list.
                lParts = new List<string>(path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries));
            }

            return lParts;
        }

        /// <summary>
        /// Builds a path out of the base path and the next path part
        /// </summary>
        /// <param name="basePath">Base path</param>
        /// <param name="partToAppend">Path part to append</param>
        /// <returns>The combined path</returns>
        internal static string BuildPath(string basePath, string partToAppend)
        {
            if (!String.IsNullOrEmpty(basePath))
            {
                // A trailing backslash is not doubled, so "C:\\" plus "a" gives "C:\\a"; an empty
                // or null base returns the part alone.
                if (basePath.Last() == '\\')
                {
                    return basePath + partToAppend;
                }

                return basePath + "\\" + partToAppend;
            }

            return partToAppend;
        }

        /// <summary>
        /// Joins parts 0 through pIndex; pIndex + 1 must not exceed the array length or String.Join
        /// throws.
        /// </summary>
        internal static string JoinPath(String[] pParts, int pIndex)
        {
            return String.Join("\\", pParts, 0, pIndex + 1);
        }

        /// <summary>
        /// Fixes up the end part of a path
        /// </summary>
        /// <param name="partialPath">Path to fix</param>
        /// <returns>The newly fixed path</returns>
        internal static string FixPath(string partialPath)
        {
            // A path without any backslash, such as the drive "C:", gets one appended.
            if (partialPath.IndexOf("\\") == -1)
            {
                partialPath += "\\";
            }
            else if (partialPath.IndexOf("/") == -1)
            {
                partialPath += "\\";
            }

            return partialPath;
        }

    }
}
