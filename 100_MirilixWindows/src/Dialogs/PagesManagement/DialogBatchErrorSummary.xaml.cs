/*
 * Window code-behind for the batch error summary dialog that only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Core.Logger;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    public partial class DialogBatchErrorSummary : BBWindow
    {
        public DialogBatchErrorSummary()
        {
            InitializeComponent();
        }
    }
}
