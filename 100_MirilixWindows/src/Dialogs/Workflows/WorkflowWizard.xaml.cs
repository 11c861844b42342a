using Mirilix.Windows.UI.WPF.Controls;

namespace Mirilix.Windows.Dialogs.Workflows
{
    /// <summary>
    /// The window of WorkflowWizardViewModel: the workflows to choose from, the choice of loading the chosen
    /// workflow's profile, and the next and skip buttons, whose commands the workflow manager sets and which
    /// close the window.
    /// </summary>
    public partial class WorkflowWizard : BBWindow
    {
        public WorkflowWizard()
        {
            InitializeComponent();
        }
    }
}
