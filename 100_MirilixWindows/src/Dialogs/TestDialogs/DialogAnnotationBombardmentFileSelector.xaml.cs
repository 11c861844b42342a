using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    /// <summary>
    /// Interaction logic for DialogAnnotationBombardmentFileSelector.xaml
    /// </summary>
    public partial class DialogAnnotationBombardmentFileSelector : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogAnnotationBombardmentFileSelector()
        {
            InitializeComponent();
        }
    }
}
