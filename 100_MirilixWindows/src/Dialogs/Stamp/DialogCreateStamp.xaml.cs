using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Stamp
{
    /// <summary>
    /// Interaction logic for DialogCreateStamp.xaml
    /// </summary>
    public partial class DialogCreateStamp : BBWindow
    {
        /// <summary>
        /// All content and bindings come from the XAML; the view model is the data context.
        /// </summary>
        public DialogCreateStamp()
        {
            InitializeComponent();
        }
    }
}
