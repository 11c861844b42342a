/*
 * Outcome codes from IFileSource.CheckFileAccess, ranging from full read-write access to unknown
 * access.
 */
namespace Mirilix.Core.Utilities.IO
{
	public enum BBFileAccessResult
	{
		FileReadWrite = 0,
		FileReadOnly = 1,
		FileAccessDeny = 2,
		DirNotFound = 3,
		UnknownAccess = 4
	}
}
