/*
 * Access kinds for IFileSource.OpenFile; Read is zero, so it is the default value.
 */
namespace Mirilix.Core.Utilities.IO
{
	public enum BBFileAccess
	{
		Read = 0,
		ReadWrite = 1,
		Write = 2,
	}
}
