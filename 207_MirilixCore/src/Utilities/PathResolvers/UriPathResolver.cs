using System;

namespace Mirilix.Core.Utilities.PathResolvers
{
	public class UriPathResolver
	{
		/// <summary>
		/// Given a relative URI and a base URI, make the appropriate full URI.
		/// For example:
		/// baseUri = "C:/Users/User/Desktop/test.txt"
		/// relativeUri = "test 2.txt"
		/// will return a Uri = "file:///C:/Users/User/Desktop/test 2.txt"
		/// 
		/// The full path is not resolved - pass the resulting Uri into PathFromUri to resolve the path.
		/// 
		/// sourceUriString should be in Kind: Absolute.  
		/// 
		/// If escaping is not enabled when normal, unescaped Windows path characters (for example, % or #) are passed into the function,
		/// the caller is expected to have separately encoded the file path.
		/// </summary>
		/// <param name="sourceUriString" type="String">The "absolute" base path in string form</param>
		/// <param name="relativeTargetUriString" type="String">The relative path in string form</param>
		/// <returns type="System.Uri">The combined Uri</returns>
		public static Uri GetFullUriFromRelativeUriString(string sourceUriString, string relativeTargetUriString)
		{
			// Need to escape any character that Windows treats in a default way, such as % or #
			Uri baseUri = new Uri(EscapeWinPathCharsForUri(sourceUriString));

			// Relative URI need to be escaped even if it's all ready UrlEscaped because it doesn't know its own escape state.  For example:
			// file:///SomePath/Some Folder/ is escaped already, but to get file:///Somepath/Some%20Folder/, we need to escape again.
			Uri relativeUri = new Uri(EscapeWinPathCharsForUri(relativeTargetUriString), UriKind.Relative);
			return new Uri(baseUri, relativeUri);
		}

		/// <summary>
		/// Given a base URI and a target URI relative to the base, generate the Uri.
		/// For example:
		/// baseUri = "C:/Users/User/Desktop/Folder/test.txt"
		/// fullUri = "C:/Users/User/Desktop/Folder/Backup/test.txt"
		/// will return a Uri = "Backup/test.txt"
		/// 
		/// This function is the opposite of GetFullUriFromRelativeUriString, you should be able to do:
		///		GetFullUriFromRelativeUriString(sourceUriString, GetRelativePathFromFullUriString(sourceUriString, targetUriString)) == targetUriString
		/// 
		/// sourceUriString and targetUriString should be in Kind: Absolute.  
		/// 
		/// If escaping is not enabled when normal, unescaped Windows path characters (for example, % or #) are passed into the function,
		/// the caller is expected to have separately encoded the file path.
		/// </summary>
		/// <param name="sourceUriString" type="String">The "absolute" base path in string form</param>
		/// <param name="targetUriString" type="String">The full target path in string form</param>
		/// <returns type="System.Uri">The relative target Uri</returns>
		public static Uri GetRelativeUriFromFullUriString(string sourceUriString, string targetUriString)
		{
			// Need to escape any character that Windows treats in a default way, such as % or #
			Uri baseUri = new Uri(EscapeWinPathCharsForUri(sourceUriString));
			Uri targetUri = new Uri(EscapeWinPathCharsForUri(targetUriString));
			// When the target is not under the base's folder, the result climbs with "../"
			// segments: base "C:/a/b/x.txt" and target "C:/a/c/y.txt" give "../c/y.txt". The
			// result is escaped, so spaces appear as %20.
			return baseUri.MakeRelativeUri(targetUri);
		}

		/// <summary>
		/// Similar to GetFullUriFromRelativeUriString, but this returns a path instead of a URI string.
		/// 
		/// Should be equivalent to: PathFromFileUriString(GetFullUriFromRelativeUriString(sourceUriString, relativeTargetUriString))
		/// 
		/// sourceUriString should be in Kind: Absolute.  
		/// </summary>
		/// <param name="sourceUriString" type="String">The base URI in raw path form</param>
		/// <param name="relativeTargetUriString" type="String">The relative path in raw path form</param>
		/// <returns type="System.String">The combined path string</returns>
		public static string GetFullPathFromRelativeUriString(string sourceUriString, string relativeTargetUriString, bool plusSignOK)
		{
			return WebUtil.BBUrlDecode(GetFullUriFromRelativeUriString(sourceUriString, relativeTargetUriString).AbsoluteUri, plusSignOK);
		}

		/// <summary>
		/// Similar to GetRelativeUriFromFullUriString, but this returns a path instead of a URI string.
		/// 
		/// Should be equivalent to: PathFromFileUriString(GetRelativeUriFromFullUriString(sourceUriString, targetUriString))
		/// 
		/// sourceUriString and targetUriString should be in Kind: Absolute.  
		/// </summary>
		/// <param name="sourceUriString" type="String">The base URI in raw path form</param>
		/// <param name="targetUriString" type="String">The full path path to extract the relastive path from, in raw path form</param>
		/// <returns type="System.String">The relative path string</returns>
		public static String GetRelativePathFromFullUriString(string sourceUriString, string targetUriString, bool plusSignOK)
		{
			return WebUtil.BBUrlDecode(GetRelativeUriFromFullUriString(sourceUriString, targetUriString).ToString(), plusSignOK);
		}

		/// <summary>
		/// Escapes Windows path characters into Uri escaped characters
		/// Currently, the only character this is targeting (causing problems with) is '#' - which will cause an exception when parsed as a URI
		/// </summary>
		/// <param name="str" type="System.String">The string containing the windows special characters to escape</param>
		/// <returns type="System.String">The escaped string</returns>
		public static string EscapeWinPathCharsForUri(string str)
		{
			// Order matters: escaping % first keeps the % inside "%23" from being escaped again.
			// Example: "a#1%" becomes "a%231%25"; in the other order it would become "a%25231%25".
			// A null str throws NullReferenceException.
			return str.Replace("%", "%25").Replace("#", "%23");
		}
	}
}
