using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Stamp
{
    /// <summary>
    /// Interaction logic for DialogStampProperties.xaml
    /// </summary>
    public partial class DialogStampProperties : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogStampProperties()
        {
            InitializeComponent();
        }
    }
}
