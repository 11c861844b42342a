/*
 * Converts between absolute and relative URIs built from Windows path strings. Percent and hash
 * signs are escaped first so Uri does not read them as escapes or fragment markers. The path
 * variants then URL-decode the result through WebUtil.BBUrlDecode.
 */
using System;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.Utilities.PathResolvers
{
    public class UriPathResolver
    {
        public static Uri GetFullUriFromRelativeUriString(string sourceUriString, string relativeTargetUriString)
        {
            Uri baseUri = new Uri(EscapeWinPathCharsForUri(sourceUriString));
            Uri relativeUri = new Uri(EscapeWinPathCharsForUri(relativeTargetUriString), UriKind.Relative);
            // The relative part resolves against the base as a URI does, so the base's last
            // segment is replaced unless the base ends in a slash.
            return new Uri(baseUri, relativeUri);
        }

        public static Uri GetRelativeUriFromFullUriString(string sourceUriString, string targetUriString)
        {
            Uri sourceUri = new Uri(EscapeWinPathCharsForUri(sourceUriString));
            Uri targetUri = new Uri(EscapeWinPathCharsForUri(targetUriString));
            return sourceUri.MakeRelativeUri(targetUri);
        }

        public static string GetFullPathFromRelativeUriString(string sourceUriString, string relativeTargetUriString, bool plusSignOK)
        {
            return WebUtil.BBUrlDecode(GetFullUriFromRelativeUriString(sourceUriString, relativeTargetUriString).AbsoluteUri, plusSignOK);
        }

        public static string GetRelativePathFromFullUriString(string sourceUriString, string targetUriString, bool plusSignOK)
        {
            return WebUtil.BBUrlDecode(GetRelativeUriFromFullUriString(sourceUriString, targetUriString).ToString(), plusSignOK);
        }

        public static string EscapeWinPathCharsForUri(string str)
        {
            // Percent is replaced before hash so the %23 just inserted is not escaped again; for
            // example a#1%.txt becomes a%231%25.txt.
            return str.Replace("%", "%25").Replace("#", "%23");
        }
    }
}
