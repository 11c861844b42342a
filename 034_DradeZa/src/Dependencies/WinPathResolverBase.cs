namespace DradeZa.Dependencies {
	using System;
	using System.IO;

	using DradeZa.Documents;
	using DradeZa.PDFTypes.Core;

	using Mirilix.Core.Utilities;
	using Mirilix.Core.Utilities.Stamp;

	/// <summary>
	/// The platform-dependent implementation of IPDFPathResolver. Provides windows implementation.
	/// </summary>
	public partial class WinPathResolverBase : IPDFPathResolver {
		#region IPDFPathResolver Members

		/// <summary>
		/// Gets an acrobat-encoded URN for a P-endpoint which is suitable for use in an
		/// Event Host Mapping dictionary.
		/// </summary>
        /// <param name="pDocument">The document being written (or to be written)</param>
		/// <param name="pPath">The absolute file path to the stamp file</param>
		/// <returns>An acrobat-encoded URN (p-flavor), or <paramref name="pPath"/> if <paramref name="pDocument"/> is not on a server</returns>
		public virtual string GetURIForStamp(Document pDocument, string pPath) {
			// This base version always returns the path unchanged.
			return pPath;
		}

		/// <summary>
		/// Gets a path from the <paramref name="pPathFrom"/> to the <paramref name="pPath"/>
		/// </summary>
		/// <param name="pPathFrom">Original parent file path</param>
		/// <param name="pPath">Valid file path</param>
		/// <returns>A path from the <paramref name="pPathFrom"/> to the <paramref name="pPath"/></returns>
		public virtual string GetRelativePath(string pPathFrom, string pPath) {
			return Win32Util.GetRelativePath(pPathFrom, pPath);
		}

		/// <summary>
		/// Gets a full path based off the original file path and the path of the file to get
		/// </summary>
		/// <param name="pPathFrom">Original file path</param>
		/// <param name="pPath">Path of the file to get a full path to</param>
		/// <returns>A full path to the file to get from the <paramref name="pPathFrom"/></returns>
		public virtual string GetFullPath(string pPathFrom, string pPath) {
			return Win32Util.GetFullPath(pPathFrom, pPath);
		}

		/// <summary>
		/// Returns whether a file is relative or not
		/// <param name="pFileName">Path of a file</param>
		/// <returns>True is file is relative; false otherwise</returns>
		/// </summary>
		public virtual bool IsRelative(string pFileName) {
			return Win32Util.IsRelative(pFileName);
		}

		/// <summary>
		/// Compares the path of two files to see if they are equivalent, resolving relative paths
		/// where possible.
		/// </summary>
		/// <param name="pPath1">Path of first file</param>
		/// <param name="pPath2">Path of second file</param>
		/// <returns>True of files are same; false otherwise</returns>
		public virtual bool ComparePaths(string pPath1, string pPath2) {
			return Win32Util.ComparePaths(pPath1, pPath2);
		}

		/// <summary>
		/// Returns whether the file is a stamp file or not.
		/// </summary>
		/// <param name="pFileName">Path of the file to check</param>
		/// <returns>True if it is a stamp file; false otherwise</returns>
		public virtual bool IsStampPath(string pFileName) {
			// Matching is by prefix and ignores case, so any path inside the stamp folder counts;
			// a null name throws.
			return pFileName.StartsWith(StampUtil.GetStampFolder(), StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Returns whether the file is a summary template file or not.
		/// </summary>
		/// <param name="pFileName">Path of the file to check</param>
		/// <returns>True if it is a summary template file; false otherwise</returns>
		public virtual bool IsSummaryTemplatePath(string pFileName) {
			// Same prefix rule, applied to the template folder.
			return pFileName.StartsWith(StampUtil.GetTemplateFolder(), StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Replace slashes to backwards slashes on Windows
		/// </summary>
		/// <param name="pString">String containing slashes</param>
		/// <returns>String with backwards slashes</returns>
		public virtual string ReplaceSlashes(string pString) {
			// Only forward slashes change; existing backslashes stay.
			return pString.Replace("/", "\\");
		}

        #endregion
    }
}
