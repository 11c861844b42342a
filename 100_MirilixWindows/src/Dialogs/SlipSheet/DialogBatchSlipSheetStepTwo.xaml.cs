using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.SlipSheet
{
    /// <summary>
    /// Interaction logic for DialogBatchSlipSheetStepTwo.xaml
    /// </summary>
    public partial class DialogBatchSlipSheetStepTwo : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogBatchSlipSheetStepTwo()
        {
            InitializeComponent();
        }
    }
}
