/*
 * Lists the possible access results for a file path, with read-write as zero.
 */
namespace Mirilix.Core.Utilities
{
	public enum BBFileAccessEnum
	{
		FileReadWrite = 0,
		FileReadOnly,
		FileAccessDeny,
		DirNotFound,
		UnknownAccess
	}
}
