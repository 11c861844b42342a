/*
 * Shows the properties dialog for one project file, owned by the parent form, after
 * ThrowIfNotReady has refreshed the file's info from the project context.
 */
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class ShowPropertiesWorkflowService : IShowPropertiesWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;

        public ShowPropertiesWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
        }

        public void ThrowIfNotReady()
        {
            // Checks nothing itself. The refresh is its only step, so that the dialog opened next
            // reflects the updated info.
            this.mProjectContext.UpdateProjectFileInfo(this.mProjectFile);
        }

        public void PerformShowProperties()
        {
            using (Dialogs.DialogProperties dp = new DialogProperties(this.mProjectFile))
            {
                dp.ShowDialog(Redline.Core.DMSManager.ParentForm);
            }
        }
    }
}
