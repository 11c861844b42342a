using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of OffsetViewModel: how many copies of a markup are made, in which direction and how far apart.
    /// </summary>
    public partial class DialogOffset : BBWindow
    {
        public DialogOffset()
        {
            InitializeComponent();
        }
    }
}
