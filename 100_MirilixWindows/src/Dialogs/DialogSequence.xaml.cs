using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// The window of SequenceViewModel: the numbering style, prefix, suffix, start and step of a sequence.
    /// </summary>
    public partial class DialogSequence : BBWindow
    {
        public DialogSequence()
        {
            InitializeComponent();
        }
    }
}
