using System;

namespace Mirilix.Framework.Dependencies
{
	/// <summary>
	/// Limits of the document security handlers.
	/// </summary>
	internal static class SecurityPolicies
	{
		/// <summary>
		/// The longest document key, in bytes, that the FileOpen library reports.
		/// </summary>
		internal const Int32 FILE_OPEN_MAX_KEY_LEN = 32;
	}
}
