using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs
{
	/// <summary>
	/// Shows the WinForms dialogs from WPF windows.
	/// </summary>
	public static class DialogExtensions
	{
		/// <summary>
		/// Shows the dialog modally over a WPF window, its native handle as the owner.
		/// </summary>
		public static DialogResult ShowDialog(this Dialog pDialog, System.Windows.Window pOwner)
		{
			return pDialog.ShowDialog(new Mirilix.Core.Utilities.WinWrapper(new System.Windows.Interop.WindowInteropHelper(pOwner).Handle));
		}
	}
}
