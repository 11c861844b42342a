using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using System.IO;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Path and file-name helpers. Most methods here throw on a null receiver. IsNullOrEmpty,
    /// IsLongPath and the single-file HasForbiddenFileType accept null, and so does LastNCharacters
    /// when count is not negative.
    /// </summary>
    public static class StringExtensions
    {
        #region Private Members
        /// <summary>
        /// Only IsLongPath uses this. A full path of 260 characters or more counts as long.
        /// </summary>
        private const int MAX_PATH = 260;       // For some reason .NET does not provide this constant, so hard code it.
        /// <summary>
        /// This is the threshold IsLongPath applies to the directory part alone.
        /// </summary>
        private const int MAX_DIR_PATH = 248;   // ... and this one.
        private const string NBSP = "\u00A0";
        /// <summary>
        /// Entries are matched as substrings of the lowercased extension, so they must be lowercase
        /// and include the leading dot. An extension that merely contains an entry also matches.
        /// The list is public and mutable, so additions affect every later check.
        /// </summary>
        public static readonly List<string> ForbiddenFileTypes = new List<string>()
        {
            //Executables
            ".exe", ".com", ".bat",
            //Scripts
            ".ps1", ".sh",
        };
        #endregion
        /// <summary>
        /// ToLongPath adds this extended-length marker and FromLongPath strips it.
        /// </summary>
        public const string LONG_PATH_PREFIX = @"\\?\";

        /// <summary>
        /// Determines if a string ends with ".pdf"
        /// </summary>
        /// <param name="path">The path to check</param>
        /// <returns>True if it ends with ".pdf"</returns>
        public static bool IsPdfFileName(this string path)
        {
            // Make sure we only accept files that end with '.pdf'
            return (path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines if this string is null or empty.
        /// </summary>
        /// <param name="pStr">This string.</param>
        /// <returns><c>true</c> if this string is null or empty; otherwise, <c>false</c>.</returns>
        public static bool IsNullOrEmpty(this string pStr)
        {
            // Works on a null reference, since an extension method is a static call.
            return string.IsNullOrEmpty(pStr);
        }

        /// <summary>
        /// Truncates this string to the specified length
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            // Unlike LastNCharacters, this method rejects null. A negative maxLength makes
            // Substring throw.
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Example: "abcdef".Truncate(3) gives "abc". A string no longer than maxLength comes
            // back as the same instance.
            if (value.Length > maxLength)
                return value.Substring(0, maxLength);
            else
                return value;
        }

        /// <summary>
        /// Returns the last characters of the string
        /// </summary>
        /// <param name="value">The string.</param>
        /// <param name="count">The count of characters to get.</param>
        /// <returns>The last characters of the string</returns>
        public static string LastNCharacters(this string value, int count)
        {
            // The count check runs first, so a negative count throws even when the string is null.
            if (count < 0)
                throw new ArgumentException(nameof(count));
            if (value == null)
                return string.Empty;
            // Example: "report.pdf".LastNCharacters(3) gives "pdf". A count of zero gives "".
            if (value.Length > count)
                return value.Substring(value.Length - count);

            return value;
        }

        /// <summary>
        /// Removes control and formatting characters from the string.
        /// </summary>
        /// <param name="value">This string.</param>
        /// <returns>A string with control and formatting characters removed.</returns>
        public static string CleanHiddenCharacters(this string value)
        {
            return new string(value.Where(c => c.IsVisible()).ToArray());
        }

        /// <summary>
        /// Cleans the given filename by removing all illegal filename chars.
        /// </summary>
        public static string CleanFilenameIllegalChars(this string pFilename)
        {
            // On Windows this set includes both slash characters and ':'. A full path passed in
            // therefore loses its separators.
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            return new string(pFilename.Where(ch => !invalidChars.Contains(ch)).ToArray());
        }

        /// <summary>
        /// Validates the given filename to ensure it doesn't contain illegal filename chars
        /// </summary>
        public static bool IsLegalFilename(this string pFilename)
        {
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            // An empty string passes, because there is no character to reject.
            return !pFilename.Any(ch => invalidChars.Contains(ch));
        }

        /// <summary>
        /// Replaces nonbreaking spaces with regular spaces in the given string.
        /// </summary>
        public static string CleanNonBreakingSpaces(this string value)
        {
            // Only U+00A0 is replaced. Other Unicode space characters are left as they are.
            return value.Replace(NBSP, " ");
        }

        /// <summary>
        /// Converts a file path to a long path by adding the long path prefix.
        /// </summary>
        /// <param name="value">The path</param>
        public static string ToLongPath(this string value)
        {
            // An already prefixed path comes back untouched, so a second call does not double the
            // prefix. Its forward slashes are not converted either.
            if (value.StartsWith(LONG_PATH_PREFIX))
                return value;

            // Windows does not normalise prefixed paths. Forward slashes are therefore turned into
            // backslashes here, before the ".\" replacement, so that replacement also sees "./"
            // written with either slash.
            value = LONG_PATH_PREFIX + value.Replace('/', '\\');
            return Regex.Replace(value, @"(?<!\.)\.\\", @"\");
        }

        /// <summary>
        /// Converts a long path to the input value
        /// </summary>
        public static string FromLongPath(this string value)
        {
            // Example: @"\\?\C:\a.txt" gives @"C:\a.txt". Slashes that ToLongPath converted stay
            // as backslashes.
            if (!value.StartsWith(LONG_PATH_PREFIX))
                return value;

            return value.Substring(LONG_PATH_PREFIX.Length);
        }

        /// <summary>
        /// Determines if a file path is a long path.
        /// </summary>
        /// <param name="filePath">The path to check.</param>
        /// <returns>True if the path is considered a long path and false if not.</returns>
        public static bool IsLongPath(this string filePath)
        {
            // A too-long exception from the path API makes the path count as long; any other makes it short.
            try
            {
                var directory = System.IO.Path.GetDirectoryName(filePath);

                // Example: a 250-character folder plus a 5-character file name counts as long
                // through the folder test alone. A null path gives false, because both lengths are
                // null.
                return (filePath?.Length >= MAX_PATH || directory?.Length >= MAX_DIR_PATH);
            }
            catch (PathTooLongException)
            {
                return true;
            }
            catch
            {
                //invalid filePath
                return false;
            }
        }

        public static string PercentEncodeSpeacialChars(this string value)
        {
            // Only '#' and '&' are encoded. A literal '%' is left alone, so the result cannot be
            // told apart from text that already held "%23".
            return value.Replace("#", "%23").Replace("&", "%26");
        }

        public static bool HasForbiddenFileType(this string file)
        {
            // Null gives false. Path.GetExtension keeps the dot and takes only the last extension,
            // so ".EXE" matches but "a.exe.txt" does not.
            bool hasForbidden = false;
            if (file != null)
                hasForbidden = ForbiddenFileTypes.Any(type => System.IO.Path.GetExtension(file).ToLower().Contains(type));

            return hasForbidden;
        }
        public static bool HasForbiddenFileType(this List<string> files)
        {
            bool hasForbidden = false;
            // True when any file in the list has any listed type. A null or empty list gives
            // false.
            if (files != null)
                foreach (var fileType in ForbiddenFileTypes)
                    if (files.Any(x => System.IO.Path.GetExtension(x).ToLower().Contains(fileType)))
                    {
                        hasForbidden = true;
                        break;
                    }

            return hasForbidden;
        }
        #region SharePoint
        /// <summary>
        /// Encodes the "#" character as "%23" in the path, because SharePoint does not find the file paths without it.
        /// </summary>
        /// <param name="path">The path to check</param>
        /// <returns>path with the "#" character encoded as "%23"</returns>
        public static string CleanUpSpecialCharactersForSharePointFilePath(this string path)
        {
            if (path.Contains(SHAREPOINT_HASHTAG_URL_ENCODE_PAIR.Key)) //If path contains "#"
                path = path.Replace(SHAREPOINT_HASHTAG_URL_ENCODE_PAIR.Key, SHAREPOINT_HASHTAG_URL_ENCODE_PAIR.Value);

            return path;
        }
        /// <summary>
        /// The RestAPI updateItem APi cannot take encodings like "%23" or the Http request will fail.
        /// </summary>
        /// <returns>The mofified path which can be used to write the file back to SharePoint</returns>
        public static string AddBackSpecialCharactersForSharePointFilePath(this string path)
        {
            // This reverses CleanUpSpecialCharactersForSharePointFilePath only for paths that had
            // no literal "%23" before cleaning. Such a sequence also comes back as '#'.
            if (path.Contains(SHAREPOINT_HASHTAG_URL_ENCODE_PAIR.Value))
                path = path.Replace(SHAREPOINT_HASHTAG_URL_ENCODE_PAIR.Value, SHAREPOINT_HASHTAG_URL_ENCODE_PAIR.Key);

            return path;
        }
        //For the SharePointPlugin: Found cases in which SharePoint will encode the "#" character as a "%23", this causes the Web method to fail to find the file
        //As we want to download files with restAPI the same way the api expects we keep the "%23" rather than replace it with "#"
        public static KeyValuePair<string, string> SHAREPOINT_HASHTAG_URL_ENCODE_PAIR = new KeyValuePair<string, string>("#", "%23");
        #endregion
    }
}
