using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    /// <summary>
    /// Interaction logic for DialogCompareDocumentsWpf.xaml
    /// </summary>
    public partial class DialogCompareDocumentsWpf : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogCompareDocumentsWpf()
        {
            InitializeComponent();
        }
    }
}
