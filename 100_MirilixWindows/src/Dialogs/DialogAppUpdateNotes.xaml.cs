using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of AppUpdateNotesViewModel: the new version offered, to download now, skip or be reminded later.
    /// </summary>
    public partial class DialogAppUpdateNotes : BBWindow
    {
        public DialogAppUpdateNotes()
        {
            InitializeComponent();
        }
    }
}
