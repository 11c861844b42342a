using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of DialogChangeSecurityViewModel: the files and the security (passwords, permissions, encryption) set on them.
    /// </summary>
    public partial class DialogChangeSecurity : BBWindow
    {
        public DialogChangeSecurity()
        {
            InitializeComponent();
        }
    }
}
