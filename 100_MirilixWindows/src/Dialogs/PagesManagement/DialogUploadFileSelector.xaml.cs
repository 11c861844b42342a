/*
 * Code-behind for the upload file selector window; it only loads its XAML layout.
 */
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
	/// <summary>
	/// Interaction logic for DialogUploadFileSelector.xaml
	/// </summary>
	public partial class DialogUploadFileSelector : BBWindow
	{
		public DialogUploadFileSelector()
		{
			InitializeComponent();
		}
	}
}
