/*
 * Lists the dialog outcomes returned by the modal, message-box and progress interfaces.
 */
namespace Mirilix.Core.Utilities.Dependencies
{
	public enum BBDialogResult
	{
		None,
		OK,
		Cancel,
		Abort,
		Retry,
		Ignore,
		Yes,
		No
	}
}
