using DradeZa.Dependencies;
using DradeZa.Documents;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// All conversions between relative and absolute paths for links, actions and stamps, resolved
	/// against a document's location.
	/// </summary>
	public interface IPDFPathResolver
	{
		/// <summary>
		/// Given an absolute (not necessarily rooted) pTargetPath, find the best relative path for it and return a string containing the "/path/to/file.ext" or just
		/// the original path if the short path is not possible.
		/// </summary>
		/// <param name="pDocument">Document doing to be written too the file system</param>
		/// <param name="pTargetPath">The destination file the path points too/param>
		/// <param name="pIsURI">Set to true if the result should be interpreted as a URI and false if it should be interpreted as a local/network file system file name</param>
		/// <returns>A string containing the "/path/to/file.ext" or the input path</returns>
		string GetRelativePathForAction(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI);

		string GetFullPathForGoToRFullFileName(IDocumentPaths pDocument, string pTargetPath);
		/// <summary>
		/// pIsRelative reports whether pTargetPath was relative, and pIsURI may be changed on
		/// return.
		/// </summary>
		string GetFullPathForEditRelative(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative);

		/// <summary>
		/// Given an absolute (not necessarily rooted) pTargetPath, find the best relative path for it and return a string containing the "/path/to/file.ext" or just
		/// the original path if the short path is not possible.
		/// </summary>
		/// <param name="pDocument">Document doing to be written too the file system</param>
		/// <param name="pIsURI">Set to true if the result should be interpreted as a URI and false if it should be interpreted as a local/network file system file name</param>
		/// <returns>A string containing the "/path/to/file.ext" or the input path</returns>
		string GetFullPathForUpdateFileSpec(IDocumentPaths pDocument, ref bool pIsURI);

		string GetURIForStamp(Document pDocument, string pPath);

		/// <summary>
		/// pOpenResult reports how the document open turned out when the target is a document.
		/// </summary>
		bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction, out DocumentOpenResultEnu pOpenResult);

		/// <summary>
		/// Resolves a link target for a source page; pSupportsGoToR reports whether the result can
		/// be used as a remote go-to action.
		/// </summary>
		string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR);

		/// <summary>
		/// Gets a full and rooted path that identifies the source version of the document in a DMS.
		/// If this is a local document, the full, rooted, and Local version of the path is returned.
		///
		/// This path is unique within a collection of documents that come from the same DMS
		///
		/// This path is not necessarily valid within the DMS, but this path does reference the document within the DMS.
		/// Certain operations performed on this path can allow you to interact with metadata that is within the DMS but not the file (e.g. versions)
		/// (i.e. do not move to the specified path or unexpected behavior and data corruption can occur)
		///
		/// Documents that were open and had no SourceLocation will not have this method return meaningful results.
		/// </summary>
		string GetRelatedHyperlinkPath(Document pDocument);

		/// <summary>
		/// pDMSPath carries the document manager path that belongs to the URI being launched.
		/// </summary>
		bool LaunchURI(Document pDocument, string pDMSPath, string pURI);

		/// <summary>
		/// This will always return a path that use the system slashes. [ \\ on windows / in unix based systems]
		/// If you don't know the type of pPathFrom,pPath please use GetRelativePath(IDocumentPaths pDocumentPaths, string pTargetPath)
		/// </summary>
		/// <returns>The relative path.</returns>
		/// <param name="pPathFrom">P path from.</param>
		/// <param name="pPath">P path.</param>
		string GetRelativePath(string pPathFrom, string pPath);

		/// <summary>
		/// This will always return a path that use the system slashes. [ \\ on windows / in unix based systems]
		/// If you don't know the type of pPathFrom,pPath please use GetFullPath(IDocumentPaths pDocumentPaths, string pTargetPath)
		/// </summary>
		/// <returns>The full path.</returns>
		/// <param name="pPathFrom">P path from.</param>
		/// <param name="pPath">P path.</param>
		string GetFullPath(string pPathFrom, string pPath);


		/// <summary>
		/// Reports whether a file name is relative and so must be resolved against a base path.
		/// </summary>
		bool IsRelative(string pFileName);

		/// <returns>True if the file name paths are considered equivalent</returns>
		/// <param name="pPath1"></param>
		/// <param name="pPath2"></param>
		bool ComparePaths(string pPath1, string pPath2);

        /// <summary>
        /// Tells whether the path points into the stamp location, as opposed to an ordinary file.
        /// </summary>
        bool IsStampPath(string pFileName);

        bool IsSummaryTemplatePath(string pFileName);

		/// <summary>
		/// Converts paths to always have the system separator. Useful for converting a BBForms system path
		/// to a valid format for a DMS or other external system.
		/// </summary>
		/// <returns>pString with the system separator.</returns>
		/// <param name="pString">A path with the systems separator.</param>
		string ReplaceSlashes(string pString);
	}
}
