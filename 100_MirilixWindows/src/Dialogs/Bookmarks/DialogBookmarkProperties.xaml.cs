using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Bookmarks
{
    /// <summary>
    /// Interaction logic for DialogBookmarkProperties.xaml
    /// </summary>
    public partial class DialogBookmarkProperties : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogBookmarkProperties()
        {
            InitializeComponent();
        }
    }
}
