/*
 * Code-behind for a WPF window of the batch sign dialogs; the constructor only loads its XAML
 * markup.
 */
using Mirilix.Types.Core;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.UI.WPF.Controls;
using System.Windows.Controls;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public partial class BatchSignSummary : BBWindow
    {
        public BatchSignSummary()
        {
            InitializeComponent();
        }
    }
}
