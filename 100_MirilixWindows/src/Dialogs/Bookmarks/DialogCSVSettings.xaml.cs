using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Bookmarks
{
    /// <summary>
    /// Interaction logic for DialogCSVSettings.xaml
    /// </summary>
    public partial class DialogCSVSettings : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogCSVSettings()
        {
            InitializeComponent();
        }
    }
}
