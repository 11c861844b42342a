using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of DialogReduceFileSizeSimpleViewModel: the files to reduce and the saved option
    /// set they are reduced with.
    /// </summary>
    public partial class DialogReduceFileSizeSimple : BBWindow
    {
        public DialogReduceFileSizeSimple()
        {
            InitializeComponent();
        }
    }
}
