/*
 * Lists access outcomes for a file or directory, including corruption and lack of space.
 */
namespace Mirilix.Utilities
{
	public enum BBFileAccessEnum
	{
		FileReadWrite,
		FileReadOnly,
		FileAccessDeny,
		DirNotFound,
		UnknownAccess,
		Corrupted,
		OutOfSpace
	}
}
