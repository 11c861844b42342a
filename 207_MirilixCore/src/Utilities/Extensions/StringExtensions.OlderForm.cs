using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mirilix.Core.Utilities.Extensions
{
	public static class StringExtensions
	{
		// The .NET docs say MAX_DIR_PATH should be 248
		// The .NET docs claim the absolute max on Win must be 260, but testing shows 259 works fine and actual max for a directory is 260, -1 for the NULL character (see GetTempPath for example)
		private const int MAX_PATH = 260;
		private const int MAX_DIR_PATH = 248;
		private const string NBSP = "\u00A0";
		public const string LONG_PATH_PREFIX = @"\\?\";

		public static bool IsPdfFileName(this string path)
		{
			return path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Convenience method so users do not have to import the System.String namespace.  Useful for Control.HeaderText.IsNullOrEmpty() for example
		/// </summary>
		public static bool IsNullOrEmpty(this string pStr)
		{
			return (string.IsNullOrEmpty(pStr));
		}
		/// <summary>
		/// Returns a string of truncated length based on maxLength.  Even though .NET 4 does efficient
		/// Substring()'ing, it doesn't seem to have a decent string API for truncate/lastNCharacters etc.
		/// Forgive me.
		/// </summary>
		public static string Truncate(this string value, int maxLength)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			if (value.Length > maxLength)
				return value.Substring(0, maxLength);

			return value;
		}
		/// <summary>
		/// Returns the last N characters of a string.  If the string is shorter than N, returns the
		/// entire string as provided (does not throw an exception)
		/// </summary>
		public static string LastNCharacters(this string value, int count)
		{
			if (count < 0)
				throw new ArgumentException("count");

			if (value == null)
				return string.Empty;

			if (value.Length > count)
				return value.Substring(value.Length - count);

			return value;
		}
		/// <summary>
		/// Removes any invisible unicode chars from a string, allowing you to produce !fully! visible 
		/// strings for i.e. display in a UI.  This is different from CleanFileNameIllegalChars, which
		/// does what its name says (cleans illegal chars, but leaves invisible ones)
		/// </summary>
		public static string CleanHiddenCharacters(this string value)
		{
			return new String(value.Where(c => c.IsVisible()).ToArray());
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		CleanFilenameIllegalChars
		//Description:	Removes illegal file names from the string passed
		//Notes:		Copied from old BBDocument::CleanFilename
		//Returns:		string without illegal file name charatcters
		///////////////////////////////////////////////////////////////////////////////
		public static string CleanFilenameIllegalChars(this string pFilename)
		{
			char[] invalidChars = Path.GetInvalidFileNameChars();
			return new string(
				pFilename
				.Where(ch => !invalidChars.Contains(ch))
				.ToArray()
				);
        }
        public static bool IsLegalFilename(this string pFilename)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            return !pFilename.Any(ch => invalidChars.Contains(ch));
        }

        ///////////////////////////////////////////////////////////////////////////////
        //Function:		CleanNonBreakingSpaces (DHTML)
        //Description:	Removes non breaking spaces from the string passed
        //Notes:		Copied from ProjectRepair::CleanNonBreakingSpaceSpaces
        //Returns:		string without non breaking spaces
        ///////////////////////////////////////////////////////////////////////////////
		public static string CleanNonBreakingSpaces(this string value)
		{
			return value.Replace(NBSP, " ");
		}
		public static string ToLongPath(this string value)
		{
			if (value.StartsWith(LONG_PATH_PREFIX))
				return value;

			value = LONG_PATH_PREFIX + value.Replace('/', '\\');

			return Regex.Replace(value, @"(?<!\.)\.\\", @"\");
		}

		public static string FromLongPath(this string value)
		{
			if (!value.StartsWith(LONG_PATH_PREFIX))
				return value;
			return value.Substring(LONG_PATH_PREFIX.Length);
		}

		/// <summary>
		/// Checks if the file path is a long form path (MAX_PATH > 259 characters).  This does not check if the path is a physically valid path,
		/// it merely checks if the .NET framework calls will throw a "filename too long" exception
		/// </summary>
		public static bool IsLongPath(this string filePath)
		{
			try
			{
				var directory = Path.GetDirectoryName(filePath);
				return filePath?.Length >= MAX_PATH || directory?.Length >= MAX_DIR_PATH;
			}
			catch (PathTooLongException)
			{
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static string PercentEncodeSpeacialChars(this string value)
		{
			return value.Replace("#", "%23").Replace("&", "%26");
		}
	}
}
