using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Actions
{
    /// <summary>
    /// Interaction logic for DialogActions.xaml
    /// </summary>
    public partial class DialogActions : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogActions()
        {
            InitializeComponent();
        }
    }
}
