namespace DradeZa.Dependencies
{

   /// <summary>
   /// Resolves, relativizes and launches paths that actions, stamps and file specs store, relative
   /// to the owning document.
   /// </summary>
   public interface IPathResolver
   {
      #region Dependant methods

      /// <summary>
      /// Get a relative path for a go-to action.
      /// </summary>
      /// <param name="pDocument"></param>
      /// <param name="pTargetPath"></param>
      /// <param name="pIsURI"></param>
      /// <returns></returns>
      string GetRelativePathForAction(Document pDocument, string pTargetPath, ref bool pIsURI);

      /// <summary>
      /// Get a full path for a GoToR full file name
      /// </summary>
      /// <param name="pDocument"></param>
      /// <param name="pTargetPath"></param>
      /// <returns></returns>
      string GetFullPathForGoToRFullFileName(Document pDocument, string pTargetPath);

      /// <summary>
      /// Get a full path for a relative or absolute in an edit.
      /// </summary>
      /// <param name="pDocument"></param>
      /// <param name="pTargetPath"></param>
      /// <param name="pIsURI"></param>
      /// <param name="pIsRelative"></param>
      /// <returns></returns>
      string GetFullPathForEditRelative(Document pDocument, string pTargetPath, ref bool pIsURI, out bool pIsRelative);

      /// <summary>
      /// Get a full path for an update file spec.
      /// </summary>
      /// <param name="pDocument"></param>
      /// <param name="pIsURI"></param>
      /// <returns></returns>
      string GetFullPathForUpdateFileSpec(Document pDocument, ref bool pIsURI);

      /// <summary>
      /// Get a URI for a stamp
      /// </summary>
      /// <param name="pDocument"></param>
      /// <param name="pPath"></param>
      /// <returns></returns>
      string GetURIForStamp(Document pDocument, string pPath);

      /// <summary>
      /// Perform a launch.
      /// </summary>
      /// <param name="pDocument"></param>
      /// <param name="pTarget"></param>
      /// <param name="pParameters"></param>
      /// <param name="pIsOpenAction"></param>
      /// <returns>True if action succeeded.</returns>
      bool LaunchPath(Document pDocument, string pTarget, string pParameters, bool pIsOpenAction);

      /// <summary>
      /// Get destination path to be used by actions
      /// </summary>
      /// <param name="pSourcePage"></param>
      /// <param name="pSourceFileName">the fully resolved (already passed through this.GetFullPathForGoToRFullFileName() path)</param>
      /// <param name="pRelativeRequested"></param>
      /// <param name="pTargetFileName">This is what was saved in the Action, may be relative.</param>
      /// <param name="pIsRelative"></param>
      /// <param name="pSupportsGoToR"></param>
      /// <returns></returns>
      string ResolveActionDestinationPath(Page pSourcePage,
                                          string pSourceFileName,
                                          bool pRelativeRequested,
                                          string pTargetFileName,
                                          out bool pIsRelative,
                                          out bool pSupportsGoToR);

      /// <summary>
      /// Returns the path that hyperlinks in this document are resolved against.
      /// </summary>
      string GetRelatedHyperlinkPath(Document pDocument);

      /// <summary>
      /// Launches a URI for the document; the DMS path is passed alongside for resolution, and the
      /// result is whether the launch succeeded.
      /// </summary>
      bool LaunchURI(Document pDocument, string pDMSPath, string pURI);

      /// <summary>
      /// Determine the relative path between two other paths
      /// </summary>
      /// <param name="pPathFrom">the 'from' path to determine the relative path from</param>
      /// <param name="pPath">the 'to' path</param>
      /// <returns></returns>
      string GetRelativePath(string pPathFrom, string pPath);

      /// <summary>
      /// Determine the absolute path from a reference path and a relative path
      /// </summary>
      /// <param name="pPathFrom"></param>
      /// <param name="pPath"></param>
      /// <returns></returns>
      string GetFullPath(string pPathFrom, string pPath);

      /// <summary>
      /// Determine if a path is relative
      /// </summary>
      /// <param name="pFileName"></param>
      /// <returns></returns>
      bool IsRelative(string pFileName);

      /// <summary>
      /// Compares two paths for equality under the resolver's own path rules rather than plain
      /// string equality.
      /// </summary>
      bool ComparePaths(string pPath1, string pPath2);

      /// <summary>
      /// Determine if a path is at the root of the stamp keg.
      /// </summary>
      /// <param name="pFileName"></param>
      /// <returns></returns>
      bool IsStampPath(string pFileName);


      /// <summary>
      /// Replaces the forward and reverse slashes with backslashes
      /// </summary>
      /// <param name="pString">The p string.</param>
      /// <returns></returns>
      string ReplaceSlashes(string pString);

      #endregion
   }

}
