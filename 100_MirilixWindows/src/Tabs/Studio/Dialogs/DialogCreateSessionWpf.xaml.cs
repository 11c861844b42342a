/*
 * Window code-behind whose only handler makes Return in a combo box clear focus in this window
 * instead of acting on the key.
 */
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;
using System.Windows.Input;

namespace Mirilix.Windows.Tabs.Studio.Dialogs
{
	/// <summary>
	/// Interaction logic for DialogCreateSessionWpf.xaml
	/// </summary>
	public partial class DialogCreateSessionWpf : BBWindow
	{
		public DialogCreateSessionWpf()
		{
			InitializeComponent();
		}

		private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				FocusManager.SetFocusedElement(this, null);
				Keyboard.ClearFocus();
				// Marking it handled stops Return from going on.
				e.Handled = true;
			}
		}
	}
}
