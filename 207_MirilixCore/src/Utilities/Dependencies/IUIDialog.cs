/*
 * Describes a window shown modally over an owner window that returns the chosen result.
 */
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Core.Utilities.Dependencies
{
	public interface IUIDialog : IWindow, IControl
	{
		//
		// Abstract methods
		//

		BBDialogResult ShowModal(IWindow pOwner);
	}
}
