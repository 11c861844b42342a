/*
 * Lists possible dialog outcomes; None is zero, so it is the default value.
 */
namespace Mirilix.Core.Utilities.GUI
{
	public enum BBDialogResult
	{
		None = 0,
		OK = 1,
		Cancel = 2,
		Abort = 3,
		Retry = 4,
		Ignore = 5,
		Yes = 6,
		No = 7
	}
}
