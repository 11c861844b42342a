/*
 * Window code-behind for the auto page label dialog that only loads its markup.
 */
using System.Windows;

using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public partial class DialogAutoLabelPages : BBWindow
    {
        public DialogAutoLabelPages()
        {
            InitializeComponent();
        }
    }
}
