using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Markup.Column
{
    /// <summary>
    /// The window of DialogCustomColumnAddOrEditViewModel: the name and type of a custom markup column and the options of its type.
    /// </summary>
    public partial class DialogCustomColumnAddOrEdit : BBWindow
    {
        public DialogCustomColumnAddOrEdit()
        {
            InitializeComponent();
        }
    }
}
