/*
 * Holds a shared error message read once from the project's resources at class initialization.
 */
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.Support
{
	public class Errors
	{
		public Errors()
		{
		}

		#region CLASS CONSTANTS
		public static readonly string INVALID_EXCEPTION_TEXT = Mirilix.Properties.Resources.ErrMsgNotAValidTypeFontFile;
		#endregion
	}
}
