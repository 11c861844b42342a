
namespace DradeZa.Dependencies
{
    /// <summary>
    /// Contains methods that operate on path names in the context of PDF documents.
    /// </summary>
    public interface IPDFPathResolver
    {
        /// <summary>
        /// Get a path value suitable for use as the F entry in a PDF action.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        /// <param name="pTargetPath">The path to modify.</param>
        /// <param name="pIsURI">On output, indicates whether this is a URI.</param>
        /// <returns>A path suitable for use as the F entry in a PDF action.</returns>
        string GetRelativePathForAction(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI);
        /// <summary>
        /// Gets the full path for GoToR action relative full file name.
        /// For legacy support this method will make a relative path of GoToR actions when destination has a Open File Action definition.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        /// <param name="pTargetPath">The target path.</param>
        /// <returns>The full path of the destination.</returns>
        string GetFullPathForGoToRFullFileName(IDocumentPaths pDocument, string pTargetPath);

        /// <summary>
        /// Gets the full path for Edit Relative destination.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        /// <param name="pTargetPath">The destination path.</param>
        /// <param name="pIsURI">On output indicates whether this is a URI.</param>
        /// <param name="pIsRelative">On output indicates whether the path is Relative or not.</param>
        /// <returns>The full path of the destination</returns>
        string GetFullPathForEditRelative(IDocumentPaths pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative);

        /// <summary>
        /// Gets the full path for update file spec.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        /// <param name="pIsURI">if set to <c>true</c> is URI.</param>
        /// <returns>The full path of the destination</returns>
        string GetFullPathForUpdateFileSpec(IDocumentPaths pDocument, ref bool pIsURI);

        /// <summary>
        /// Gets a URI suitable for storing in a stamp.
        /// </summary>
        /// <param name="pDocument">The document containing the stamp.</param>
        /// <param name="pPath">The path to convert.</param>
        /// <returns>A string or null if the conversion is undefined.</returns>
        string GetURIForStamp(Document pDocument, string pPath);

        /// <summary>
        /// Launches the path.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        /// <param name="pTarget">The target.</param>
        /// <param name="pParameters">The parameters.</param>
        /// <param name="pIsOpenAction">indicates whether this is on document open action or not.</param>
        /// <param name="pOpenResult">Error code in case of faliure</param>
        /// <returns>True if successful, otherwise false.</returns>
        bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction, out Documents.DocumentOpenResultEnu pOpenResult);

        /// <summary>
        /// Resolves the action destination path.
        /// </summary>
        /// <param name="pSourcePage">The source page.</param>
        /// <param name="pSourceFileName">Name of the source file.</param>
        /// <param name="pRelativeRequested">A value indicating whether it is requested to use relative path.</param>
        /// <param name="pTargetFileName">Name of the target file.</param>
        /// <param name="pIsRelative">On output indicates whether the path is to be relative or not.</param>
        /// <param name="pSupportsGoToR"><c>true</c> if GoToR action can support this pair.</param>
        /// <returns>Resolved target path.</returns>
        string ResolveActionDestinationPath(Page pSourcePage, string pSourceFileName, bool pRelativeRequested, string pTargetFileName, out bool pIsRelative, out bool pSupportsGoToR);

        /// <summary>
        /// Gets the related hyperlink path of a given document.
        /// A hyperlink path is compatible with other Revu features (e.g., it will not use the document's internal revu-specific path).
        /// </summary>
        /// <returns>A document's related hyperlink path.</returns>
        string GetRelatedHyperlinkPath(Document pDocument);

        /// <summary>
        /// Launches the URI.
        /// </summary>
        /// <param name="pDocument">The document.</param>
        /// <param name="pDMSPath">The DMS path.</param>
        /// <param name="pURI">The URI.</param>
        bool LaunchURI(Document pDocument, string pDMSPath, string pURI);

        /// <summary>
        /// Gets the relative path for the specified path.
        /// </summary>
        /// <param name="pPathFrom">The base path (see remarks).</param>
        /// <param name="pPath">The target path.</param>
        /// <returns>A relative path.</returns>
        /// <remarks>
        /// pPathFrom should be the path to the folder holding the document.
        /// </remarks>
        string GetRelativePath(string pPathFrom, string pPath);

        /// <summary>
        /// Gets the absolute path of the specified path.
        /// </summary>
        /// <param name="pPathFrom">The base path (see remarks).</param>
        /// <param name="pPath">The target path.</param>
        /// <returns>An absolute path, or the input path if it was already absolute</returns>
        /// <remarks>
        /// pPathFrom should be the path to the folder holding the document.
        /// </remarks>
        string GetFullPath(string pPathFrom, string pPath);

        /// <summary>
        /// Determines whether the specified file name is relative.
        /// </summary>
        /// <param name="pFileName">Name of the file.</param>
        /// <returns>
        /// 	<c>true</c> if the specified file name is relative; otherwise, <c>false</c>.
        /// </returns>
        bool IsRelative(string pFileName);

        /// <summary>
        /// Compares the specified paths.
        /// </summary>
        /// <param name="pPath1">The first path.</param>
        /// <param name="pPath2">The second path.</param>
        /// <returns>True if they are the same.</returns>
        bool ComparePaths(string pPath1, string pPath2);

        /// <summary>
        /// Determines whether the specified path is stamp path as .rev file extension.
        /// </summary>
        /// <param name="pFileName">File path to test.</param>
        bool IsStampPath(string pFileName);

        /// <summary>
        /// Determines whether the specified path is Summary template path.
        /// </summary>
        /// <param name="pFileName">File path to test.</param>
        bool IsSummaryTemplatePath(string pFileName);

        /// <summary>
        /// The result comes back as a new string, because .NET strings cannot be changed in place;
        /// callers must use the return value.
        /// </summary>
        string ReplaceSlashes(string pString);
    }
}
