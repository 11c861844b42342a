/*
 * Code-behind for a BBWindow dialog. Its constructor only runs InitializeComponent to build the
 * layout from its markup, and it defines no state, commands or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using Mirilix.Core.Localization;
using DradeZa.OptionalContent;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Layers
{
	public partial class DialogLayerDefaults : BBWindow
	{
		public DialogLayerDefaults()
		{
			InitializeComponent();
		}
	}
}
