using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents a workflow responsible for showing the properties of a project file.
    /// </summary>
    internal class ShowPropertiesWorkflow : IShowPropertiesWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowPropertiesWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pProjectFile"/>,
        /// this constructor resolves an executable instance of the <see cref="IShowPropertiesWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which the <paramref name="pProjectFile"/> belongs.
        /// </param>
        /// <param name="pProjectFile">
        /// The project file for which this specific workflow is based on.
        /// </param>
        public ShowPropertiesWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            if (pProjectContext == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectContext));
            }
            if (pProjectFile == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectFile));
            }

            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        /// <summary>
        /// Throws an exception if the current state of the executed workflow is unable to support its purpose.
        /// </summary>
        public virtual void ThrowIfNotReady()
        {
            // This refreshes the file info so the properties dialog shows current values. Any
            // failure here is shown as an error by the wrapping context.
            _projectContext.UpdateProjectFileInfo(_projectFile);
        }

        /// <summary>
        /// Executes the actions responsible for showing the properties of a project file.
        /// </summary>
        public virtual void PerformShowProperties()
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                // The dialog must be created on the UI thread; this waits there until it closes.
                Revu.Application.GetInvoker().Invoke((System.Action)this.PerformShowProperties);
                return;
            }

            using (DialogProperties dialog = new DialogProperties(_projectFile))
            {
                dialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
            }
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            ThrowIfNotReady();
            PerformShowProperties();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;

        #endregion Fields
    }
}
