/*
 * Describes a message box that shows messages picked by error id, optionally with parameters, and
 * can display help.
 */
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Core.Utilities.Dependencies
{
	public interface IUIMsgBox : IWindow, IControl
	{
		//
		// Abstract method
		// 

		BBDialogResult MsgBox(IWindow pOwner, string pErrorId);
		BBDialogResult MsgBox(IWindow pOwner, string pErrorId, params string[] pParams);
		void ShowHelp(IControl pControl, int pHelpId);
	}
}
