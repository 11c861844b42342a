/*
 * Extends the modal dialog with calls to start and finish progress and a readable result.
 */
namespace Mirilix.Core.Utilities.Dependencies
{
	public interface IUIProgressWindow : IUIDialog
	{
		//
		// Properties
		//

		BBDialogResult Result { get; }

		//
		// Abstract methods
		//

		void StartProgress();
		void FinishProgress(bool pSuccess);
	}
}
