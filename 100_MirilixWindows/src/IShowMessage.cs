using System.Windows.Forms;

namespace Mirilix.Windows
{
	/// <summary>
	/// Shows the program's error, warning and information messages to the user.
	/// </summary>
	public interface IShowMessage
	{
		void DoErrorMessage(string pMsg);

		void DoErrorMessage(string pMsg, IWin32Window pParentWindow);

		void DoErrorMessage(string pMsg, string pHelpURL);

		void DoWarningMessage(string pMsg);

		void DoWarningMessage(string pMsg, string pHelpURL);

		void DoMessage(string pMsg);
	}
}
