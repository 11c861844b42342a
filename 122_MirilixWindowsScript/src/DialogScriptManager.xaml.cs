/*
 * Code-behind for the script manager window that only loads its XAML layout.
 */
using System.Windows.Controls;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Script
{
    public partial class DialogScriptManager : BBWindow
    {
        public DialogScriptManager()
        {
            InitializeComponent();
        }
    }
}
