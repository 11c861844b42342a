/*
 * Code-behind for a window whose layout and bindings come from its XAML; the constructor only
 * builds that markup.
 */
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Interaction logic for DialogHeaderFooterFileSelector.xaml
    /// </summary>
    public partial class DialogHeaderFooterFileSelector : BBWindow
    {
        public DialogHeaderFooterFileSelector()
        {
            InitializeComponent();
        }
    }
}
