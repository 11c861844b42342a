/*
 * Open modes for IFileSource.OpenFile; Append is zero, so default(BBFileMode) means Append.
 */
namespace Mirilix.Core.Utilities.IO
{
	public enum BBFileMode
	{
		Append = 0,
		Create = 1,
		CreateNew = 2,
		Open = 3,
		OpenOrCreate = 4,
		Truncate = 5
	}
}
