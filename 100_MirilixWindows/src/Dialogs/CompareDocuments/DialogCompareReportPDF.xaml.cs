using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.CompareDocuments
{
    /// <summary>
    /// Interaction logic for DialogCompareReportPDF.xaml
    /// </summary>
    public partial class DialogCompareReportPDF : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogCompareReportPDF()
        {
            InitializeComponent();
        }
    }
}
