/*
 * Extension methods that convert between relative and full paths or URIs. Each one uses the
 * document's RemoteFilePathUriString as the base and passes the work to UriPathResolver.
 */
using System;
using Mirilix.Core.Utilities.PathResolvers;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Resolves paths relative to the remote location of a document.
    /// </summary>
    public static class DMSDocumentPathsExtensions
    {
        /// <summary>
        /// The string pair passes plusSignOK through unchanged; the Uri pair takes no such flag.
        /// </summary>
        public static string GetFullPathFromRelative(this IDMSDocumentPaths dmsPaths, string relativeTargetPath, bool plusSignOK)
        {
            return UriPathResolver.GetFullPathFromRelativeUriString(dmsPaths.RemoteFilePathUriString, relativeTargetPath, plusSignOK);
        }

        public static string GetRelativePathFromFull(this IDMSDocumentPaths dmsPaths, string fullTargetPath, bool plusSignOK)
        {
            return UriPathResolver.GetRelativePathFromFullUriString(dmsPaths.RemoteFilePathUriString, fullTargetPath, plusSignOK);
        }

        /// <summary>
        /// Uses the same base as the string versions above, but returns a Uri from UriPathResolver
        /// instead of a string.
        /// </summary>
        public static Uri GetFullUriFromRelative(this IDMSDocumentPaths dmsPaths, string relativeTargetPath)
        {
            return UriPathResolver.GetFullUriFromRelativeUriString(dmsPaths.RemoteFilePathUriString, relativeTargetPath);
        }

        public static Uri GetRelativeUriFromFull(this IDMSDocumentPaths dmsPaths, string fullTargetPath)
        {
            return UriPathResolver.GetRelativeUriFromFullUriString(dmsPaths.RemoteFilePathUriString, fullTargetPath);
        }
    }
}
