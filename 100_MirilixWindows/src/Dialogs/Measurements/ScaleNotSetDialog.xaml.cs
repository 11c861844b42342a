using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Measurements
{
    /// <summary>
    /// Interaction logic for ScaleNotSetDialog.xaml
    /// </summary>
    public partial class ScaleNotSetDialog : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public ScaleNotSetDialog()
        {
            InitializeComponent();
        }
    }
}
